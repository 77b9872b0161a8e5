// Stand-in for the signature pad SDK's capture library (COM type library FlSigCaptLib), a device
// and COM that this machine does not have. It holds only what the suite's code calls.
//
// Environment variable SIGNATUREPAD_CAPTURE chooses the outcome of every capture: unset or
// "DynCaptOK" signs at once; "DynCaptCancel", "DynCaptError" or "DynCaptPadError" returns that
// result and leaves no signature in the control.
using System;
using FLSIGCTLLib;

namespace FlSigCaptLib
{
    public enum DynamicCaptureResult
    {
        DynCaptOK,
        DynCaptCancel,
        DynCaptError,
        DynCaptPadError
    }

    /// <summary>
    /// Takes one signature from the pad for who, why and what and leaves it in ctl.Signature.
    /// </summary>
    public class DynamicCapture
    {
        public const String OutcomeVariable = "SIGNATUREPAD_CAPTURE";

        public DynamicCaptureResult Capture(SigCtl ctl, String who, String why, String what = "")
        {
            String outcome = Environment.GetEnvironmentVariable(OutcomeVariable);
            DynamicCaptureResult result = String.IsNullOrEmpty(outcome)
                ? DynamicCaptureResult.DynCaptOK
                : (DynamicCaptureResult)Enum.Parse(typeof(DynamicCaptureResult), outcome);

            ctl.Signature = result == DynamicCaptureResult.DynCaptOK ? new SigObj() : null;
            return result;
        }
    }
}
