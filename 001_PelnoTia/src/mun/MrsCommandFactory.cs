namespace mun
{
    internal static class MrsCommandFactory
    {
        /// <summary>
        /// A result without parameters, such as a failed room operation.
        /// </summary>
        public static MrsMethods Create(byte code, short result)
        {
            MrsMethods methods = new MrsMethods();
            methods.SetCode(code);
            methods.SetResult(result);
            return methods;
        }
    }
}
