/*
 * Pairs a list of FatEfdReinfBuscaInfoPgto rows with four single strings, Notas, Series,
 * NaturezasRends and IdsPgtos, whose format this class leaves open.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000
{
    public class FatEfdReinfParamInfoPgto
    {
        public List<FatEfdReinfBuscaInfoPgto> NovaListaIdePgto { get; set; }
        public string Notas { get; set; }
        public string Series { get; set; }
        public string NaturezasRends { get; set; }
        public string IdsPgtos { get; set; }
    }
}
