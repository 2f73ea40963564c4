/*
 * Approximates a double as a whole part plus a fraction Num/Den by continued-fraction expansion,
 * stopping once the error is within AllowedError, and returns that fraction's remaining absolute
 * error.
 */
using System;

namespace Belveza.Imaging
{
	public class MathTools
	{
		public static double FracParts(double f,ref Int64 Whole,ref Int64 Num,ref Int64 Den,double AllowedError)
		{
			Int64 a ,onum=0,oden = 0;
			double allow=AllowedError,x=f,err;

			Whole = (Int64)(x+allow); /* Round up if early */
			x-=Whole;

			x=Math.Abs(x);

			double frac=x;
			err=frac;
			Num=1; Den=0;
			if (frac>allow)
				while (true)
				{
					x=1/x;
					a=Convert.ToInt64(x+allow);
					x-=a;
					if (onum!=0) Num=a*Num+oden;
					Den=Convert.ToInt64(Num/frac+0.5);
					err=Math.Abs((double)Num/(double)Den-frac);
					if (err<=AllowedError || x<allow) break;
					allow=AllowedError/err;
					oden=onum;
					onum=Num;
				}
			// A fraction equal to one carries into Whole, and a zero denominator leaves no
			// fraction at all.
			if (Num==Den)
			{
				Whole++; Num=0; Den=0;
			}
			else if (Den==0) Num=0;
			return err;
		}
	}
}
