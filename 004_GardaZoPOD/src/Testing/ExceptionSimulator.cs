using System;

namespace GardaZo.POD.Testing
{
  /// <summary>
  /// A point in the code where a test can make an exception happen: Simulate throws the given
  /// exception while Enabled is set, and does nothing otherwise.
  /// </summary>
  public class ExceptionSimulator
  {
    public ExceptionSimulator(Exception exception)
    {
      exception_ = exception;
    }

    public bool Enabled { get; set; }

    public void Simulate()
    {
      if (Enabled)
      {
        throw exception_;
      }
    }

    private Exception exception_;
  }
}
