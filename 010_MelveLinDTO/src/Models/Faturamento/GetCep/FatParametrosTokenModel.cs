/*
 * Holds a token with its DataValidade and a separate Valido flag; nothing here derives Valido from
 * DataValidade, so the two can disagree.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento.GetCep
{
    public class FatParametrosTokenModel
    {
        public string UtilizaIntegracao { get; set; }
        public string Token { get; set; }
        public DateTime DataValidade { get; set; }
        public bool Valido { get; set; }
    }
}
