using System;

namespace Phonetic {
	/// <summary>
	/// A polynomial given by its coefficients in ascending order: coef[0] is the constant term.
	/// </summary>
	public class Polynomial {
		private double[] coefficients;

		public Polynomial(double[] coefficients) {
			this.coefficients = coefficients;
		}

		/// <summary>
		/// All complex roots. NaN coefficients, as Burg gives for a silent frame, give NaN roots:
		/// MathNet's eigenvalue solver would not converge on them.
		/// </summary>
		public Complex[] Roots() {
			Complex[] result = new Complex[coefficients.Length - 1];
			if (Array.Exists(coefficients, double.IsNaN)) {
				for (int i=0; i<result.Length; i++) result[i] = new Complex(double.NaN, double.NaN);
				return result;
			}
			System.Numerics.Complex[] roots = new MathNet.Numerics.Polynomial(coefficients).Roots();
			result = new Complex[roots.Length];
			for (int i=0; i<roots.Length; i++)
				result[i] = new Complex(roots[i].Real, roots[i].Imaginary);
			return result;
		}
	}
}
