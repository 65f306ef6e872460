/*
 * Carries the quick-inclusion search mode as an int in two forms. One is freely settable together
 * with company, revenda and user. The other is fixed once by its constructor from
 * InclusaoRapidaSelPecaPaiTipoEnum, which stores the enum's underlying number.
 */
using MelveLin.DTO.Enums;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiInclusaoRapidaTipoDePesquisaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ProcurarPor { get; set; }
        public int Usuario { get; set; }
    }

    public class SelPecaPaiInclusaoRapidaTipoDePesquisa
    {
        public SelPecaPaiInclusaoRapidaTipoDePesquisa(InclusaoRapidaSelPecaPaiTipoEnum tipo)
        {
            ProcurarPor = (int)tipo;
        }
        public int ProcurarPor { get; private set; }
    }
}
