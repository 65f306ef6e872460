/*
 * Declares workshop attendance record operations keyed by company, branch and contact: insert,
 * setting the salesperson, deletion, and reading the contact's customer.
 */
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiAtendimentoModulo
    {
        /// <summary>
        /// The insert, update and delete members accept an optional transaction so they can run
        /// together. The customer read takes none.
        /// </summary>
        void InserirOfiAtendimento(OfiAtendimento atendimento, IDbTransaction dbTransaction = null);

        void AtualizaVendedorAtendimento(int empresa, int revenda, long contato, int vendedor, IDbTransaction transaction = null);

        void ExcluirAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null);

        /// <summary>
        /// The customer (CAC_CONTATO.CLIENTE) of the attendance's contact.
        /// </summary>
        int ObterClienteContato(int empresa, int revenda, long contato);
    }
}
