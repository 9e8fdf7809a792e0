/*
 * Serializable holder for a single guest_token string.
 */
using System;

[Serializable]
public class SuccessGetToken {
    public string guest_token;
}
