/*
 * Builds a SelRegistro picker for assets; bemTransferencia is required, while selecionados and
 * multipla are optional.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo
{
    public interface IAfxBemModulo
    {
        SelRegistro SelRegistro(int empresa, int revenda, bool bemTransferencia, string selecionados = "", bool multipla = false);
    }
}
