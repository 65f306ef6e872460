/*
 * General filters for the títulos report: enum lists for bank control, situation, título type and
 * charge type, string lists for departments, users, origins, accounts, banks and cheque return
 * reasons, and one bank status enum.
 */
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltrosGeraisRelTitulosModel
    {
        /// <summary>
        /// Every list defaults to null until assigned; StatusBancosEnum is non-nullable and
        /// defaults to its zero member.
        /// </summary>
        public List<RelTitulosControleBancarioEnum> ControleBancarios { get; set; }
        public List<RelTitulosSitucaoEnum> Situacao { get; set; }
        public List<RelTitulosTipoTituloEnum> TipoTitulo { get; set; }
        public List<RelTitulosTipoCobrancaEnum> TipoCobranca { get; set; }
        public List<string> Departamento { get; set; }
        public List<string> Usuario { get; set; }
        public List<string> Origem { get; set; }
        public List<string> ContaContabil { get; set; }
        public List<string> Bancos { get; set; }
        public List<string> MotivoDevolucaoCheque { get; set; }
        public RelTitulosStatusBancosEnum StatusBancosEnum { get; set; }
    }
}
