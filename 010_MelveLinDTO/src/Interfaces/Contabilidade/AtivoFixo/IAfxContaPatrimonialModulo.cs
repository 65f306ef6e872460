/*
 * Builds the same kind of SelRegistro picker for patrimonial accounts, without the transfer flag.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo
{
    public interface IAfxContaPatrimonialModulo
    {
        SelRegistro SelRegistro(int empresa, int revenda, string selecionados = "", bool multipla = false);
    }
}
