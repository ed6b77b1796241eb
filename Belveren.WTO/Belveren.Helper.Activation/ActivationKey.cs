namespace Belveren.Helper.Activation {

    public partial class ActivationKey {
        /// <summary>
        /// Given an emailAddress, calculate a two-byte hash
        /// by XORing the byte pairs of its MD5 hash together.
        /// </summary>		
        private byte[] GetEmailHash(string emailAddress) {

            // Clean up the data
            emailAddress = emailAddress.ToLower().Trim();

            // Set up the system for turning the string into an array of bytes.
            System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();

            // Turn the string into an array of bytes.
            byte[] bytes = encoding.GetBytes( emailAddress );

            // Set up the system for generating a hash.
            System.Security.Cryptography.MD5 hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] dest = new byte[2];

            byte[] b = hash.ComputeHash(bytes);

            System.Array.Copy(b, 0, dest, 0, 2);
            //the 2nd to n-1 bytes : MD5 is a 16 byte hash
            for (int i = 2; i < b.Length - 1; i += 2) {

                dest[0] = (byte)(dest[0] ^ b[i]);

                dest[1] = (byte)(dest[1] ^ b[i + 1]);

            }

            return dest;
        }

        /// <summary>
        /// Tests if an activation key is valid
        /// </summary>
        /// <param name="emailAddress">E-mail address that should have generated this key</param>
        /// <param name="activationKey">Activation key to be tested</param>
        public bool IsValidActivationKey(string emailAddress, string activationKey) {
            // This runs outside the try, so a null key throws here instead of returning false.
            activationKey = activationKey.Trim();
            if (7 != activationKey.Length) {
                // The activation is wrong length
                return false;
            }

            // If the key is valid, this will be 5 bytes: Year, month, day, and two bytes of email hash
            try {
                byte[] decryptedKey = DecryptActivationKey(activationKey);
                byte[] EmailHash = GetEmailHash(emailAddress);

                // Only the two hash bytes are compared; the date bytes are not checked against any
                // date here.
                if (EmailHash[0] == decryptedKey[3] && EmailHash[1] == decryptedKey[4]) {
                    return true;
                } else {
                    // The key doesn't match the e-mail address.
                    return false;
                }
            } catch (System.Exception) {
                // Any kind of error, it's an invalid key, really.
                return false;
            }
        }

        /// <summary>
        /// Gets the expiry date from an activation key
        /// </summary>
        /// <param name="email">E-mail address that provides the basis for the hash</param>
        /// <param name="activationKey">Key encoding the date and email</param>
        /// <returns>Expiry date</returns>
        public System.DateTime GetDateFromActivationKey(string email, string activationKey) {
            activationKey = activationKey.Trim();

            if (false == IsValidActivationKey(email, activationKey) ) {
                throw new System.Exception("The key provided (" + activationKey + ") does not match the e-mail address provided (" + email + ")");
            }

            // We need to return the full year, so we need to add 2000 to the date we've encoded.
            byte[] dateBits = DecryptActivationKey(activationKey);
            // A year byte of 31 gives 2031; an impossible month or day makes the DateTime
            // constructor throw.
            return new System.DateTime(2000 + dateBits[0], dateBits[1], dateBits[2]);
        }

        /// <summary>
        /// A convenience function 
        /// </summary>
        /// <param name="year">The year this activation key provides.
        /// This can be any year between 2000 and 2255, because it has to fit into one byte on its own</param>
        /// <param name="month">The month this activation key provides</param>
        /// <param name="day">The day this activation key provides</param>
        public string GetActivationKey(string emailAddress, int year, int month, int day) {
            return GetActivationKey(emailAddress, new System.DateTime(year, month, day));
        }

        /// <summary>
        /// Creates an activation key, based on an e-mail address, and an expiry date
        /// </summary>
        /// <param name="expiry">The date this activation key expires.
        /// This can be any year between 2000 and 2255, because it has to fit into one byte on its own</param>
        public string GetActivationKey(string emailAddress, System.DateTime expiry) {

            byte[] EmailHash = GetEmailHash(emailAddress);

            byte[] DatePart = GetDateBytes(expiry);

            // 5 bytes: Year, month, day, and two bytes of email hash
            byte[] DateAndHash = new byte[5];

            // Copy the bytes into the array
            System.Array.Copy(DatePart, DateAndHash, 3);
            System.Array.Copy(EmailHash, 0, DateAndHash, 3, 2);

            byte[] encrypted = Encrypt(DateAndHash);

            // Five bytes encode to eight Base64 characters ending in one '='; trimming it leaves
            // the seven characters that IsValidActivationKey requires.
            return System.Convert.ToBase64String(encrypted).TrimEnd('=');

        }

        /// <summary>
        /// A really simple encrypter
        /// </summary>
        /// <param name="dateAndHash">The bytes to be encrypted.</param>
        /// <returns>Encrypted bytes.</returns>
        private byte[] Encrypt(byte[] dateAndHash) {
            byte[] destination = new byte[dateAndHash.Length];

            for (int i = 0; i < dateAndHash.Length; i++) {

                // We're going to encrypt the first byte with the last one, so we don't have a dud first byte.
                if (i == dateAndHash.Length - 1) {
                    // This runs on the last pass, after destination[4] was written on the pass
                    // before, so the first output byte depends on the finished last byte. For five
                    // bytes, outputs 1 to 4 are each input XORed with the one before it.
                    destination[0] = (byte)(dateAndHash[0] ^ destination[destination.Length - 1]);
                } else {
                    // Setting the individual bytes that will make up the key by XORing with the previous one.
                    destination[i + 1] = (byte)(dateAndHash[i + 1] ^ dateAndHash[i]);
                }

            }

            return destination;
        }

        /// <summary>
        /// Get byte[] of date in the form YYMMDD
        /// </summary>
        private byte[] GetDateBytes(System.DateTime expiry) {
            // The limits keep Year minus 2000 within 0 to 255; for example, 2031-07-15 becomes
            // {31, 7, 15}.
            if (expiry.Year < 2000 || expiry.Year > 2255) {
                throw new System.Exception("Invalid Date");
            }

            // Get the date that can be expressed in one byte without being biased by dates way in the future.
            byte[] dateBits = new byte[3];
            dateBits[0] = (byte)(expiry.Year - 2000);
            dateBits[1] = (byte)expiry.Month;
            dateBits[2] = (byte)expiry.Day;

            return dateBits;
        }
    }
}
