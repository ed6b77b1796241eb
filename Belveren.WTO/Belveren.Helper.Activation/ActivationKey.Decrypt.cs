namespace Belveren.Helper.Activation {

    public partial class ActivationKey {
        /// <summary>
        /// Reverses Encrypt: the key's 5 bytes (year, month, day and the two bytes of the e-mail hash).
        /// </summary>
        /// <param name="activationKey">The key, as GetActivationKey wrote it (base 64 without padding).</param>
        private byte[] DecryptActivationKey(string activationKey) {
            // Rounds the length up to a multiple of 4, so 7 characters get one '='.
            string padded = activationKey.PadRight((activationKey.Length + 3) / 4 * 4, '=');
            byte[] encrypted = System.Convert.FromBase64String(padded);
            byte[] dateAndHash = new byte[encrypted.Length];

            // Byte 0 is set first because each later byte is unchained with the decrypted byte
            // before it. Empty input throws here.
            dateAndHash[0] = (byte)(encrypted[0] ^ encrypted[encrypted.Length - 1]);
            for (int i = 1; i < encrypted.Length; i++) {
                dateAndHash[i] = (byte)(encrypted[i] ^ dateAndHash[i - 1]);
            }

            return dateAndHash;
        }
    }
}
