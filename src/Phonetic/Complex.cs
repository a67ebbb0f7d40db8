using System;

namespace Phonetic {
	/// <summary>
	/// A complex number, as the roots of the LPC polynomial are given.
	/// </summary>
	public class Complex {
		public double Re;
		public double Im;

		public Complex(double re, double im) {
			Re = re;
			Im = im;
		}

		public static double Abs(Complex c) {
			return Math.Sqrt(c.Re*c.Re + c.Im*c.Im);
		}

		public static Complex Conj(Complex c) {
			return new Complex(c.Re, -c.Im);
		}

		public static Complex operator /(Complex c1, Complex c2) {
			double d = c2.Re*c2.Re + c2.Im*c2.Im;
			return new Complex((c1.Re*c2.Re + c1.Im*c2.Im) / d, (c1.Im*c2.Re - c1.Re*c2.Im) / d);
		}
	}
}
