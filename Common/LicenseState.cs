using Tool.Models;
using System;

namespace Tool.Common
{
    internal sealed class LicenseState
    {
        private static RegistrationModel _model { get; set; }
        internal static RegistrationModel GetRegModel(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return _model ?? new RegistrationModel { B = false, C = UrlResourceHelper.DeviceIdentifier };
            }
            if (_model != null)
            {
                return _model;
            }
            _model = new RegistrationModel { C = UrlResourceHelper.DeviceIdentifier, B = false };
            LicensePayload model = TokenService.GetModel<LicensePayload>(code);
            if (model != null && DateTime.Now < model.A3 && DateTime.Now > model.A2 && model.A1 == UrlResourceHelper.DeviceIdentifier)
            {
                _model.G = model.A2;
                _model.H = model.A3;
                _model.B = true;
            }
            return _model;
        }                
    }
}
