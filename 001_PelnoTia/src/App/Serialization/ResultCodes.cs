/*
 * Named result codes, all but Zero between 216 and 255 and declared out of numeric order;
 * Code250Alt has the same value as Code250, so the two compare equal and ToString of 250 may give
 * either name.
 */
namespace App.Serialization
{
	internal enum ResultCodes
	{
		Zero = 0,
		Code250 = 250,
		Code255 = 255,
		Code230 = 230,
		Code229 = 229,
		Code228 = 228,
		Code227 = 227,
		Code226 = 226,
		Code225 = 225,
		Code254 = 254,
		Code253 = 253,
		Code252 = 252,
		Code251 = 251,
		Code250Alt = 250,
		Code248 = 248,
		Code222 = 222,
		Code221 = 221,
		Code220 = 220,
		Code219 = 219,
		Code218 = 218,
		Code217 = 217,
		Code216 = 216
	}
}
