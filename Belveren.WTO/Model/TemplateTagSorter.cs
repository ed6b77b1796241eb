/*
 * Orders TemplateTag objects by TagOrder, zero-padded to three digits so string comparison follows
 * numeric order: 7 becomes "007", which sorts before "012".
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	public class TemplateTagSorter : IComparer
	{
		public int Compare (object x, object y) 
		{
			TemplateTag tt1 = (TemplateTag)x;
			TemplateTag tt2 = (TemplateTag)y;
			string order1 = tt1.TagOrder.ToString("000");
			string order2 = tt2.TagOrder.ToString("000");
			return order1.CompareTo(order2);
		}
	}
}
