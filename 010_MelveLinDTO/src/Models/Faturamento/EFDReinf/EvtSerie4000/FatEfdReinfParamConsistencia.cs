/*
 * Parameter bag for a consistency check, with every value a string so no format is enforced here.
 * The period appears both as separate Ano and Mes and as PerApur, and nothing here keeps them in
 * agreement.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000
{
    public class FatEfdReinfParamConsistencia
    {
        public string Ano { get; set; }
        public string Mes { get; set; }
        public string evento { get; set; }
        public string DtFg { get; set; }
        public string CentralizaMatriz { get; set; }
        public string BancoDeDados { get; set; }
        public string NroNfse { get; set; }
        public string SerieNfse { get; set; }
        public string NrInscEstab { get; set; }
        public string PgtoNrInscEstab { get; set; }
        public string PerApur { get; set; }
        public string CpfCnpjBenef { get; set; }
    }
}
