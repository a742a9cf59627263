using System.Collections.Generic;
using System.Linq;

/// <summary>
  /// Class to construct and evaluate a cubic spline.
  /// </summary>
  public class Spline
  {
    private IList<float> xx;

    private IList<float> yy;

    private IList<float> y2;

    /// <summary>
    /// Initializes a new instance of the <see cref="Spline"/> class.
    /// </summary>
    /// <param name="x">The x coordinates (parameter).</param>
    /// <param name="y">The corresponding y coordinates.</param>
    public Spline(IList<float> x, IList<float> y)
    {
      // The lists are stored, not copied; x must be strictly increasing.
      this.xx = x;
      this.yy = y;

      // Natural spline: both end second derivatives are zero.
      this.y2 = this.CalcY2(this.xx, this.yy, 0, 0);
    }

    /// <summary>
    /// Gets or sets the parameter vector.
    /// </summary>
    /// <value>The parameter vector.</value>
    public IList<float> parameter
    {
      // A read-only view of whatever list holds the parameter.
      get { return new System.Collections.ObjectModel.ReadOnlyCollection<float>(this.xx); }

      set
      {
        this.xx = value;
        // Only the second derivatives are rebuilt; y must still have the same count.
        this.y2 = this.CalcY2(this.xx, this.yy, 0, 0);
      }
    }

    /// <summary>
    /// Evaluates the spline at the position <paramref name="x"/>.
    /// </summary>
    /// <param name="x">The position.</param>
    /// <returns>The interpolated value.</returns>
    public float Evaluate(float x)
    {
      var i = this.LocateInterval(x);

      return this.RawInterpolate(i, x);
    }

    /// <summary>
    /// Calculates the arc length.
    /// </summary>
    /// <param name="resolution">The resolution.</param>
    /// <returns>The length.</returns>
    public float ArcLength(int resolution = 100)
    {
      float length;
      float t;

      // The step gives resolution samples per knot, for example 100 × 4 points = 400 steps.
      var h = (this.xx.Last() - this.xx.First()) / (resolution * this.xx.Count());

      length = 0f;
      t = this.xx.First();
      for (var i = 0; i < resolution * this.xx.Count(); i++)
      {
        // Forward difference of the slope; the arc length adds sqrt(1 + dy²)·h.
        var dy = (this.Evaluate(t + h) - this.Evaluate(t)) / h;
        length += (float) System.Math.Sqrt((1 + dy * dy)) * h;
        t = this.xx.First() + (i + 1) * h;
      }

      return length;
    }

    /// <summary>
    /// Locates the interval.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <returns>The interval index.</returns>
    protected virtual int LocateInterval(float x)
    {
      int l;
      int r;

      var i = 0;
      l = 0;
      r = this.xx.Count() - 1;

      // Binary search leaves l as the last knot at or below x. Values outside the range use the
      // first or last interval and are extrapolated.
      while (r - l > 1)
      {
        i = (l + r) / 2;

        if (x >= this.xx[i])
        {
          l = i;
        }
        else
        {
          r = i;
        }
      }

      return l;
    }

    /// <summary>
    /// Tridiagonal solve for the second derivatives. u holds the decomposition, then the
    /// back-substitution overwrites it with the result.
    /// </summary>
    private IList<float> CalcY2(IList<float> x, IList<float> y, float y2_0, float y2_n)
    {
      IList<float> u, z;

      var n = y.Count();
      u = new List<float>();
      z = new List<float>();
      u.Add(0);
      z.Add(0);
      for (var i = 1; i < n - 1; i++)
      {
        var sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
        var pp = sig * u[i - 1] + 2.0f;
        u.Add((sig - 1.0f) / pp);
        z.Add((y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]));
        // The divided-difference term is stored first and then scaled in place.
        z[i] = (6.0f * z[i] / (x[i + 1] - x[i - 1]) - sig * z[i - 1]) / pp;
      }

      u.Add(0);
      z.Add(0);

      for (var k = n - 2; k >= 0; k--)
      {
        u[k] = u[k] * u[k + 1] + z[k];
      }

      return u;
    }

    private float RawInterpolate(int i, float x)
    {
      var h = this.xx[i + 1] - this.xx[i];
      var xm1 = (this.xx[i + 1] - x) / h;
      var xm2 = (x - this.xx[i]) / h;

      // The linear blend plus the cubic correction weighted by the second derivatives at both
      // ends.
      return (xm1 * this.yy[i]) + (xm2 * this.yy[i + 1]) + ((((xm1 * xm1 * xm1) - xm1) * this.y2[i]) +
                                                            (((xm2 * xm2 * xm2) - xm2) * this.y2[i + 1])) * h * h /
                                                           6.0f;
    }
  }
