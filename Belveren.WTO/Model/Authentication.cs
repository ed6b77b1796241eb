using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	[TableName("authentication")]
	public class Authentication:DomainObject
	{
		#region Instance Variables
        private string givenPassword;
        private string repositoryPassword;
		private string userName;
		#endregion

		#region Properties

		/// <summary>
		/// Plain text given password
		/// </summary>
		public string GivenPassword
		{
			get { return givenPassword; }
			set { givenPassword = value; }
		}

		/// <summary>
		/// Encrypted password supplied by the Persistence layer.
		/// </summary>
		public string Password
		{
			get { return repositoryPassword; }
			set { repositoryPassword = value; }
		}

		[TableColumnAttribute("user_name")]
		public string UserName
		{
			get { return userName; }
			// The user name is trimmed and null passes through. The two-argument constructor
			// assigns the field directly, so it skips the trim.
			set { userName = value == null ? value : value.Trim(); }
		}
		#endregion

		#region Constructors

        public Authentication()
		{
		}

		public Authentication( string userName, string password )
		{
			this.userName=userName;
			this.repositoryPassword=password;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Ensure that the given password and repository password
		/// match. 
		/// </summary>
		public bool IsPasswordCorrect()
		{
			// Password must be set before this call. A null given password makes the result false.
			return repositoryPassword.Equals(givenPassword);
		}
		#endregion

		#region Password Encryption and Decryption Code
		
		/// <summary>
		/// Gentle maps this private property to user_password. Reading it encrypts Password and
		/// writing it decrypts into Password, so Password holds plain text in memory. Because of
		/// the random first character, each read can produce different stored text for the same
		/// password.
		/// </summary>
		[TableColumnAttribute("user_password")]
		private string EncryptedPassword
		{
			get { return EncryptPassword( Password ); }
			set { Password = DecryptPassword( value ); }
		}
		
		/// <summary>
		/// CryptoProvider for DES needs sixty four bit key
		/// </summary>
		private byte[] PasswordEncryptionKey
		{
			get { return new byte[8] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 }; }
		}
		
		internal string EncryptPassword(string password) 
		{
			// Random salt text to be encrypted. This makes it tougher to figure out
			// the password.
			Random rnd = new Random();
			// Prepends one lowercase letter. Next's upper bound is exclusive, so this gives 'a'
			// through 'y'. DecryptPassword strips it with Substring(1).
			string prependToPassword = ((char)(97 + rnd.Next(0, 25))) + password;

			// Use DES CryptoServiceProvider
			DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

			ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(PasswordEncryptionKey, PasswordEncryptionKey);
	
			// Convert string to bytes
			byte[] source = Encoding.Unicode.GetBytes(prependToPassword);

			// Leave room in the output array for padding
			byte[] output = new byte[source.Length + 16];
		
			// Encrypt the input
			int next = CryptoRun(encryptor, encryptor.InputBlockSize, source, source.Length, output);

			// Use a "to/from 64 bit string" encryptor
			ToBase64Transform base64Transform = new ToBase64Transform();
			// Base64 needs ceil(next/3)*4 bytes. For 16 bytes that is 24, well within next*2 = 32.
			byte[] encoded = new byte[next * 2];

			// Base64 encode it. This makes it easier to save to the database
			int encodedSize = CryptoRun(base64Transform, base64Transform.InputBlockSize, output, next, encoded);
		
			// Return it as a string
			return Encoding.ASCII.GetString(encoded, 0, encodedSize);
		}

		public string DecryptPassword(string toDecrypt)
		{
			// Get bytes from encoded string
			byte[] encoded = Encoding.ASCII.GetBytes(toDecrypt);

			// Do base64 decoding
			byte[] output = new byte[encoded.Length];
			FromBase64Transform basedecryptor = new FromBase64Transform();
			int decodedSize = CryptoRun(basedecryptor, 4, encoded, encoded.Length, output);

			// Now do DES decryption
			DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
			ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(PasswordEncryptionKey, PasswordEncryptionKey);
			// After padding is removed the plain text is never longer than the ciphertext, so
			// decodedSize is enough.
			byte[] decoded = new byte[decodedSize];
			int passwordSize = CryptoRun(decryptor, decryptor.InputBlockSize, output, decodedSize, decoded);

			// The first character of the password is the random salt character,
			// which is now being removed
			return Encoding.Unicode.GetString(decoded, 0, passwordSize).Substring(1);
		}

		private int CryptoRun(ICryptoTransform crypto, int inputBlockSize, byte[] source, int sourceSize, byte[] output) 
		{
			// Converted in multiples of inputBlockSize
			int index = 0;
			int next = 0;
		
			// The strict > always leaves a last block, possibly a full one, for
			// TransformFinalBlock to pad or unpad. An empty source still reaches
			// TransformFinalBlock with a length of zero.
			while(sourceSize - next > inputBlockSize) 
			{
				index += crypto.TransformBlock(source, next, inputBlockSize, output, index);
				next += inputBlockSize;
			}
						
			// Last block requires special handling
			byte[] lastBlock = crypto.TransformFinalBlock(source, next, sourceSize - next);
			lastBlock.CopyTo(output, index);
			return index + lastBlock.Length; 
		}

		#endregion

		#region Private Methods
		
		private GlobalizationHelper GetGlobalizationHelper() 
		{
			if (HttpContext.Current == null) 
			{
				return new GlobalizationHelper();
			}
			else 
			{
				return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
			}
		}
		#endregion

		#region DomainObject Members

		/// <summary>
		/// Only the password is checked; the user name is not validated.
		/// </summary>
		public override ValidationResult Validate()
		{
			ValidationResult validationResult = new ValidationResult();
			validationResult.AddMessages(CheckPassword());
			return validationResult;
		}
		#endregion

		#region Public methods

		public ValidationResult CheckPassword() 
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			// Keep this order. Checking Length == 0 first separates an empty password from a
			// whitespace-only one, and the length minimum is checked last so the space and '<'
			// messages take precedence. A null Password throws here.
			if(Password.Length == 0) 
			{
				return new ValidationResult(globalizationHelper.GetValidationString("AuthPasswordEmpty") , ValidationResult.ErrorCode.BAD_PASSWORD);
			} 
			else if(Password.Trim().Length == 0) 
			{
				return new ValidationResult(globalizationHelper.GetValidationString("AuthPasswordEmptyCharacters"), ValidationResult.ErrorCode.BAD_PASSWORD);
			} 
			else if(Password.IndexOf(" ") >= 0) 
			{
				return new ValidationResult(globalizationHelper.GetValidationString("AuthPasswordNoSpace"), ValidationResult.ErrorCode.BAD_PASSWORD);
			} 
			else if(Password.IndexOf( "<" ) >=0 )
			{
				return new ValidationResult(globalizationHelper.GetValidationString("HtmlTagsFoundInPassword"), ValidationResult.ErrorCode.BAD_PASSWORD);
			}
			else if(Password.Length < 5) 
			{
				return new ValidationResult(globalizationHelper.GetValidationString("AuthPasswordMaxLength"), ValidationResult.ErrorCode.STRING_TOO_SMALL);
			}

			return new ValidationResult();
		}
		#endregion
	}
}
