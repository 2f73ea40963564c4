/*
 * An exception with no message or data; only its type marks the case.
 */
using System;

namespace Belveza.Imaging
{
	public class BlankPageException:Exception
	{
		public BlankPageException() : base() { }
	}
}
