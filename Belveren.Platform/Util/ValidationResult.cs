/*
 * Keeps messages and their integer codes in two lists, index by index, and a result is valid while
 * it holds no message. The constructors that take a message start with one entry, and AddMessages
 * appends another result's entries. ValidationException carries a result and takes that result's
 * messages, joined by line breaks, as its own message.
 */
using System;
using System.Collections;

namespace Belveren.Platform.Util
{
    /// <summary>
    /// The outcome of a validation: valid while it holds no message. Messages are shown to the user.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>What kind of fault a message reports.</summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Members have no explicit numbers, so each one's code is its position, starting at 0;
            /// inserting or reordering members changes the codes for the members after it.
            /// </summary>
            ACTIVATION_FAILURE, ActivationKeyError, BAD_LICENSE_EXPIRED, BAD_LICENSE_SYNTAX, BAD_PASSWORD,
            CANNOT_UPDATE_CHILD_DATA, CannotBeEmpty, CannotReSubmit, CommentsMaxLength, DataInvalid, ElementNotFound,
            EMPTY_FIELD, ERRORCODE_INVALID_CSV_HEADER, ERRORCODE_INVALID_DATA, ERRORCODE_OUT_OF_RANGE, FAILED,
            FIELD_EMPTY, FIELD_POSITION_INVALID, INCORRECT_LICENSE_FILE_NAME, InputNotValid, INVALID_ATTRIBUTE_VALUE,
            InvalidArgument, InvalidEmail, InvalidLicense, InvalidValue, LICENSE_EXCEPTION, LICENSE_EXCEPTION_LOCATION,
            LICENSE_INVALID, LicenseError, LOCATION_DOES_NOT_EXIST, MissingData, NameAlreadyTaken, NameNotAllowed,
            NO_FILE_PERMISSION, NONEXISTING_CHILD_ENTITY, NotFound, ObjectMissing, ObjectNotFound, Required,
            RequiredAndCannotBeNull, STRING_TOO_SMALL, Suspect, Timeoff, TORDeleteError, UNABLE_TO_WRITE_LICENSE_FILE,
            VALIDATION_INVALID_FORMAT, VALIDATION_REQUIRED
        }

        private readonly ArrayList messages = new ArrayList();
        /// <summary>
        /// Codes are kept in step with messages, because each AddMessage adds one entry to both
        /// lists.
        /// </summary>
        private readonly ArrayList codes = new ArrayList();

        public ValidationResult() { }

        public ValidationResult(string message, ErrorCode code) : this(message, (int)code) { }

        public ValidationResult(string message, int code)
        {
            AddMessage(message, code);
        }

        public bool IsValid
        {
            get { return messages.Count == 0; }
        }

        public bool IsNotValid
        {
            get { return !IsValid; }
        }

        public string[] Messages
        {
            // A new array is made each time, so changing it leaves the result unchanged.
            get { return (string[])messages.ToArray(typeof(string)); }
        }

        public void AddMessage(string message, ErrorCode code)
        {
            AddMessage(message, (int)code);
        }

        public void AddMessage(string message, int code)
        {
            messages.Add(message);
            codes.Add(code);
        }

        public void AddMessages(ValidationResult other)
        {
            // The other result's entries follow this one's, in their own order, and the other
            // result is left as it is.
            messages.AddRange(other.messages);
            codes.AddRange(other.codes);
        }

        public string AllMessagesAsString(string separator)
        {
            // An empty result gives an empty string.
            return string.Join(separator, Messages);
        }
    }

    /// <summary>Thrown when an object that is not valid is to be saved.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(ValidationResult result) : base(result.AllMessagesAsString(Environment.NewLine))
        {
            Result = result;
        }

        public ValidationResult Result { get; private set; }
    }
}
