/*
 * Stores and reads the fixed-asset integration record for a contact, and checks whether a given
 * asset and agregado appear on that contact's note.
 */
using System.Data;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;

namespace MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo
{
    public interface IAfxIntegracaoModulo
    {
        void AtualizarAfxIntegracao(AfxIntegracaoModel model, IDbTransaction transaction = null);
        bool ExisteBemNaNota(int empresa, int revenda, long contato, long bem, int agregado, IDbTransaction transaction = null);
        /// <summary>
        /// Keyed by contato and ordem, not by asset; the other three members take the full model or
        /// the asset key.
        /// </summary>
        ResponseAfxIntegracaoModel ObterDadosAfxIntegracao(int empresa, int revenda, long contato, int ordem, IDbTransaction transaction = null);
        void SalvarAfxIntegracao(AfxIntegracaoModel model, IDbTransaction transaction = null);

    }
}
