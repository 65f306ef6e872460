/*
 * Builds a SelRegistro picker of movement types keyed by a string identificador rather than by
 * empresa.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo
{
    public interface IAfxTipoMovimentoModulo
    {
        SelRegistro SelRegistro(string identificador, string selecionados = "", bool multipla = false);
    }
}
