/*
 * General filters for the RelRazaoTitulos report. TipoData, Cliente, ListarPrevisao and TipoTitulo
 * are nullable, so ListarPrevisao has three states. Revenda is an int array, while Origem,
 * Departamento and CategoriaCliente are string lists, and any of these may be null or empty.
 */
using MelveLin.DTO.Models.Relatorios;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FiltrosGeraisRelRazaoTitulosModel
    {
        public DataPeriodoInicioFimModel Data { get; set; }
        public RelRazaoTitulosTipos? TipoData { get; set; }
        public List<string> Origem { get; set; }
        public string ContaContabil { get; set; }
        public int[] Revenda { get; set; }
        public bool DevolucaoCheques { get; set; }
        public List<string> Departamento { get; set; }
        public List<string> CategoriaCliente { get; set; }
        public int? Cliente { get; set; }
        public bool ListarAdiantamentoPagar { get; set; }
        public bool ListarAdiantamentoReceber { get; set; }
        public bool? ListarPrevisao { get; set; }
        public RelRazaoTitulosTipoTitulo? TipoTitulo { get; set; }
    }
}
