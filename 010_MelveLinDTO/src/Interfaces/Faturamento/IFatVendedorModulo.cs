/*
 * Declares one update that sets a user's store-flow release date for a company and branch. The
 * DateTime? date may be null, and an IDbTransaction is optional.
 */
using System;
using System.Data.Common;
using System.Data;

namespace MelveLin.DTO.Interfaces.Faturamento
{
    public interface IFatVendedorModulo
    {
        void AtualizaLiberacaoFluxoLojaGerSessaoUsuario(int empresa, int revenda, int usuario, DateTime? dtaLiberacao, IDbTransaction transaction = null);
    }
}
