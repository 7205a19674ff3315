using System;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Start
{
    /// <summary>
    /// The licence checks of the start, run before any work.
    /// </summary>
    internal class LicenseCheck
    {
        /// <summary>
        /// Loads the keys and the stored code, sets machine id and time, validates the session and
        /// judges the given or stored licence code; a valid new code is kept.
        /// </summary>
        internal static RegistrationModel Check(string code)
        {
            var kaMiDa = new KaMiDa();
            Gv.A9 = new CkDa().GetList<KeyEntry>();
            Gv.A7 = UrlResourceHelper.DeviceIdentifier;
            Gv.A11 = DateTime.Now.Ticks;
            // A clock that reads earlier than the last start revokes the session.
            Gv.A15 = !kaMiDa.AddServerTime(DateTime.Now);
            SessionValidator.ValidateSession();

            var stored = kaMiDa.GetKaMi()?.K;
            var registration = LicenseState.GetRegModel(string.IsNullOrWhiteSpace(code) ? stored : code);
            if (registration.B && !string.IsNullOrWhiteSpace(code) && code != stored)
            {
                kaMiDa.AddKaMi(code, Gv.A7);
            }
            return registration;
        }
    }
}
