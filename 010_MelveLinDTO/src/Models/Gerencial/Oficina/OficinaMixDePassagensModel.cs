/*
 * A result row per Descricao that places Aberto and Encerrada figures side by side. For each of
 * the two it holds a count, ValMo, third-party ValMo, pecas and total.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMixDePassagensModel 
    {
        public string Descricao { get; set; }
        public int QtdOsAberto { get; set; }
        public double ValMoAberto { get; set; }
        public double ValMoTerceiro { get; set; }
        public double ValPecasAberto { get; set; }
        public double ValTotAberto { get; set; }
        public int QtdOsEncerrada { get; set; }
        public double ValMoEncerrada { get; set; }
        public double ValMoTerceiroEncerrada { get; set; }
        public double ValPecasEncerrada { get; set; }
        public double ValTotEncerrada { get; set; }
        /// <summary>
        /// Ticket is a single value and is not split into Aberto and Encerrada parts.
        /// </summary>
        public double Ticket { get; set; }
    }
}
