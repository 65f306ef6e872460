/*
 * Holds two plain strings, BeneficiarioPf and BeneficiarioPj, with no logic or mapping attributes.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000
{
    public class FatEfdEvtNaturezaRendimento
    {
        public string BeneficiarioPf { get; set; }
        public string BeneficiarioPj { get; set; }
    }
}
