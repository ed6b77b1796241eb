/*
 * Holds lower and upper bounds for three integers and draws random values between them. Callers
 * set the bounds through the properties and then call the Get methods. Bounds that are never set
 * stay zero, so each Get returns 0.
 */
using System;

namespace Belveren.Helper.WTODataGenerator
{
    public class TORMaxMinValues
    {
        private int minimumTORIndex;
        private int maximumTORIndex;
        private int minimumPastStartDate;
        private int maximumPastStartDate;
        private int minimumDuration;
        private int maximumDuration;
        /// <summary>
        /// Shared by all three Get methods, so every draw comes from one sequence seeded when the
        /// object is created.
        /// </summary>
        private Random rnd = new Random();

        public TORMaxMinValues()
        {
            maximumTORIndex = 0;
            minimumPastStartDate = 0;
            maximumPastStartDate = 0;
            minimumDuration = 0;
            maximumDuration = 0;
        }

        public int MinimumTORIndex
        {
            get { return minimumTORIndex; }
            set { minimumTORIndex = value; }
        }

        public int MaximumTORIndex
        {
            get { return maximumTORIndex; }
            set { maximumTORIndex = value; }
        }

        public int MinimumPastStartDate
        {
            get { return minimumPastStartDate; }
            set { minimumPastStartDate = value; }
        }

        public int MaximumPastStartDate
        {
            get { return maximumPastStartDate; }
            set { maximumPastStartDate = value; }
        }

        public int MinimumDuration
        {
            get { return minimumDuration; }
            set { minimumDuration = value; }
        }

        public int MaximumDuration
        {
            get { return maximumDuration; }
            set { maximumDuration = value; }
        }

        /// <summary>
        /// Random.Next treats the maximum as exclusive: bounds 2 and 5 give 2, 3 or 4. Equal bounds
        /// return the minimum, and a minimum above the maximum throws ArgumentOutOfRangeException.
        /// The other two Get methods follow the same rule.
        /// </summary>
        public int GetTORIndex()
        {
            return rnd.Next(minimumTORIndex, maximumTORIndex);
        }

        public int GetPastStartDate()
        {
            return rnd.Next(minimumPastStartDate, maximumPastStartDate);
        }

        public int GetDuration()
        {
            return rnd.Next(minimumDuration, maximumDuration);
        }
    }
}
