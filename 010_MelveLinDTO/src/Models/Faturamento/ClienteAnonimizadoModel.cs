/*
 * Builds a masked copy of one client's billing data from just the client code: a person record
 * holding only that code, and a client record with fixed X strings for name and trade name and the
 * anonymized flag set to 'S'.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using System.ComponentModel.DataAnnotations.Schema;
    #endregion
    public class ClienteAnonimizadoModel
    {
        #region <Construtor>
        /// <summary>
        /// Anonimiza os dados do cliente
        /// </summary>
        /// <param name="PCliente">Código do cliente</param>
        public ClienteAnonimizadoModel(int PCliente)
        {
            PessoaFisica = new FatPessoaFisicaModel
            {
                Cliente = PCliente
            };
            // Both records are keyed by the same PCliente, so they stay tied to one client.
            Cliente = new FatClienteModel
            {
                Cliente = PCliente,
                Nome = "XXXXXX XXXXXX XXXXXX",
                Fantasia = "XXXXXX",
                Anonimizado = 'S'
            };
        }
        #endregion

        #region <Propriedades>
        public FatPessoaFisicaModel PessoaFisica { get; set; }
        public FatClienteModel Cliente { get; set; }
        #endregion
    }
}
