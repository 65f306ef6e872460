/*
 * Reads and updates FAT_XMLNFE_RECEBIDO, where received electronic invoice XML records are keyed
 * by CHAVE_NFE. Two lookups return the access key for an issuer CNPJ, invoice number and series.
 * SetImportadoNotaFiscal flags the rows for a key as imported. Every statement is parameterized
 * and runs on the module's DbContext.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using System.Linq;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Faturamento.Modulo
{
    public class FatXmlNfeRecebidoModulo : BaseModulo
    {
        /// <summary>
        /// Empresa, Revenda and funcoesGerais are set only by the three-argument constructor; the
        /// parameterless one leaves them at zero and null.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;
        private readonly FuncoesGerais funcoesGerais;

        public FatXmlNfeRecebidoModulo()
        {
        }

        /// <summary>
        /// Chains to the three-argument constructor with a null context, so BaseModulo receives
        /// null.
        /// </summary>
        public FatXmlNfeRecebidoModulo(int empresa, int revenda) : this(empresa, revenda, null)
        {
        }

        public FatXmlNfeRecebidoModulo(int empresa, int revenda, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            funcoesGerais = new FuncoesGerais();
        }

        /// <summary>
        /// Método que obtém a chave da nfe do xml recebido através do cnpj, numero da nota fiscal e numero de serie
        /// da nota fiscal
        /// </summary>
        /// <param name="cnpj"></param>
        /// <param name="numeroNotaFiscal"></param>
        /// <param name="serieNotaFiscal"></param>
        /// <returns></returns>
        public string ObterChaveNfeXmlRecebido(string cnpj, long numeroNotaFiscal, string serieNotaFiscal)
        {
            const string commandText = @"select CHAVE_NFE from FAT_XMLNFE_RECEBIDO 
                           where CNPJ_EMISSOR = :cnpj
                            and NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             and SERIE_NOTA_FISCAL = :serieNotaFiscal";

            // The anonymous property names match the :cnpj, :numeroNotaFiscal and :serieNotaFiscal
            // placeholders, and the result is the CHAVE_NFE text of the matching row.
            return DbContext.ObterScalar<string>(commandText,
                new
                {
                    cnpj,
                    numeroNotaFiscal,
                    serieNotaFiscal
                });
        }

        /// <summary>
        /// Método que seta o xml importado = S
        /// </summary>
        /// <param name="chaveAcesso"></param>
        public void SetImportadoNotaFiscal(string chaveAcesso)
        {
            // Every row with that key gets IMPORTADO = 'S'; an unknown key matches no rows and
            // changes nothing.
            const string commandText = @" update FAT_XMLNFE_RECEBIDO set IMPORTADO = 'S' 
                   where CHAVE_NFE = :chaveAcesso";

            DbContext.Execute(commandText,
                new
                {
                    chaveAcesso,
                });
        }


        public string RetornaChaveNfePeloCnpj(string cnpj, long notaFiscal, string serieNotaFiscal)
        {
            // Applies the same filter on issuer CNPJ, number and series as
            // ObterChaveNfeXmlRecebido and returns the CHAVE_NFE column.
            const string commandText = @" select CHAVE_NFE from FAT_XMLNFE_RECEBIDO 
           where CNPJ_EMISSOR = :cnpj
            and NUMERO_NOTA_FISCAL = :notafiscal
             and SERIE_NOTA_FISCAL = :serieNotaFiscal ";

            return DbContext.ObterScalar<string>(
                commandText,
                new
                {
                    cnpj,
                    notaFiscal,
                    serieNotaFiscal
                }
            );
        }
    }
}
