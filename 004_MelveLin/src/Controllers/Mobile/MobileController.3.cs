/*
 * Holds a single MobileController field, a MobFotoCapaModulo created by its initializer whenever a
 * controller instance is constructed, so each instance gets its own module object.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    public partial class MobileController
    {
        private readonly MobFotoCapaModulo mobFotoCapaModulo = new();
    }
}
