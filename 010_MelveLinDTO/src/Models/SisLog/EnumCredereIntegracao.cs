/*
 * Log categories for the Credere integration: general operations are 1 and API calls are 2.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumCredereIntegracao
    {
        [Description("Operações gerais")]                   Geral = 1,
        [Description("Integrações Realizadas via API")]     API = 2,
    }
}
