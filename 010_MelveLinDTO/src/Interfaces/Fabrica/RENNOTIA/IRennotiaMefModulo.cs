/*
 * Reads and inserts monthly MEF records per empresa, revenda, year and month, and marks a month as
 * transmitted.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Interfaces.Fabrica.RENNOTIA
{
    public interface IRennotiaMefModulo
    {
        RennotiaMefModel ObterMef(int empresa, int revenda, int anoRef, int mesRef, int codigo);
        List<RennotiaMefModel> ObterListaMef(int empresa, int revenda, int anoRef, int mesRef);
        void InserirMef(RennotiaMefModel registro, IDbTransaction transaction = null);
        /// <summary>
        /// Takes no codigo, so the month key and numTransmissao are all it receives.
        /// </summary>
        void AtualizaMefTransmitido(int empresa, int revenda, int anoRef, int mesRef, int numTransmissao, IDbTransaction transaction = null);
        /// <summary>
        /// Both account lists take no parameters, so they do not vary by empresa or revenda.
        /// </summary>
        List<int> ObterListaContasAutomoveis();
        List<int> ObterListaContasCaminhoes();
    }
}
