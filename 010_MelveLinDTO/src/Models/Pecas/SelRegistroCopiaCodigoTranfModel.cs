/*
 * Adds Empresa, Revenda, ItemEstoque and Usuario to whatever BuscaSelRegistro already carries for
 * a record search.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroCopiaCodigoTranfModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public int Usuario { get; set; }
    }
}
