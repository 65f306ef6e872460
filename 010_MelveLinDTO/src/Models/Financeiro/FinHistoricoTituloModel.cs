/*
 * Holds two sets of title key fields, the plain ones and the *Historico ones, with NroLancamento
 * and a decimal ValTitulo. Titulo and TituloHistorico are int here, so values above int.MaxValue
 * cannot be held.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinHistoricoTituloModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public string Tipo { get; set; }
        public int NroLancamento { get; set; }
        public int EmpresaHistorico { get; set; }
        public int RevendaHistorico { get; set; }
        public int TituloHistorico { get; set; }
        public string DuplicataHistorico { get; set; }
        public int ClienteHistorico { get; set; }
        public string TipoHistorico { get; set; }
        public decimal ValTitulo { get; set; }
    }
}
