using System;

namespace MelveLin.DTO.Models.CRM
{
    public class CacFichaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public DateTime? DtaAbertura { get; set; }
        /// <summary>
        /// "S" closed deal, "X" lost prospect, "B" otherwise.
        /// </summary>
        public string Temperatura { get; set; }
        public DateTime? DtaAtualizacaoTemperatura { get; set; }
        public long ContatoPrincipal { get; set; }
    }
}
