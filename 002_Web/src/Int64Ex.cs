/// <summary>
/// Bit helpers on ulong. They count leading or trailing zeros by halving searches, build masks of
/// the low or high b bits, and shift by one bit while carrying a bit in from a neighbouring word.
/// </summary>
public static class Int64Ex {
    public static int Nlz(this ulong x) {
        if(x == 0) return 64;
        var n = 0;
        // Each step tests whether the top k bits are clear, adds k and shifts them out; x = 1
        // collects 32+16+8+4+2+1 = 63.
        if(x <= 0xFFFFFFFF) {n += 32; x <<= 32;}
        if(x <= 0xFFFFFFFFFFFF) {n += 16; x <<= 16;}
        if(x <= 0xFFFFFFFFFFFFFF) {n +=  8; x <<=  8;}
        if(x <= 0xFFFFFFFFFFFFFFF) {n +=  4; x <<=  4;}
        if(x <= 0x3FFFFFFFFFFFFFFF) {n +=  2; x <<=  2;}
        if(x <= 0x7FFFFFFFFFFFFFFF) {n +=  1;}
        return n;
    }
    public static int Ntz(this ulong x) {
        if(x == 0) return 64;
        var n = 1;
        if((x & 0xFFFFFFFF) == 0) {n += 32; x >>= 32;}
        if((x & 0xFFFF) == 0) {n += 16; x >>= 16;}
        if((x & 0xFF) == 0) {n += 8; x >>= 8;}
        if((x & 0xF) == 0) {n += 4; x >>= 4;}
        if((x & 0x3) == 0) {n += 2; x >>= 2;}
        return (x & 0x1) == 0 ? n : n - 1;
    }

	public static ulong LowPass(int b) {
        // LowPass(3) is 0b111; b at or above 64 gives all bits and b at or below 0 gives none.
        return (ulong)(b >= 64 ? -1L : b <= 0 ? 0L : (1L << b) - 1L);
    }
    public static ulong HighPass(int b) {
        return (ulong)(b >= 64 ? 0L : b <= 0 ? -1L : ~((1L << b) - 1L));
    }
    
    public static ulong Left2Shift(this ulong c, bool head) {
        return head ? (c >> 1) + 0x8000000000000000 : (c >> 1);
    }
    /// <summary>
    /// c moves down one bit and the lowest bit of next enters at the top.
    /// </summary>
    public static ulong LeftShift(this ulong c, ulong next) {
        return Left2Shift(c, ((next&0x1) == 0) ? false : true);
    }
    
    public static ulong RightShift(this ulong c, bool tail) {
        return tail ? (c << 1)+1 : (c << 1);
    }
    public static ulong RightShift(this ulong c, ulong next) {
        return RightShift(c, (next >> 63) == 0 ? false : true);
    }
}
