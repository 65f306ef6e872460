/*
 * Flat row of a pending-discount search. Keys and dates are strings, and requested amounts are
 * double, with the client name and ObsIda text included.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerBuscaDescontosPendentesModel
    {
        public string Empresa { get; set; }
        public string Revenda { get; set; }
        public string Aprovacao { get; set; }
        public string NroOS { get; set; }
        public string NomeCliente { get; set; }
        public string DesModelo { get; set; }
        public string Placa { get; set; }
        public string NomeSolicitante { get; set; }
        /// <summary>
        /// The same figures as GerBuscaAprovacoesPendentesModel, but named without underscores and
        /// with an upper-case MO suffix (PerSolicitadoMO versus Per_Solicitado_Mo).
        /// </summary>
        public double PerSolicitado { get; set; }
        public double ValSolicitado { get; set; }
        public double PerSolicitadoMO { get; set; }
        public double ValSolicitadoMO { get; set; }
        public string ObsIda { get; set; }
        public string DataEmissao { get; set; }
    }
}
