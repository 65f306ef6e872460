/*
 * Holds the module for FAT_MOVIMENTO_CAPA header rows, as a partial class that reads through the
 * database context it passes to BaseModulo. TemMovimentoNfeAsync picks the current-time function
 * for the connected engine, builds a count query joining header, NFE and transaction-type rows,
 * and runs it as a scalar with empresa and revenda bound as parameters.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        #region :: Atributos ::
        /// <summary>
        /// Messages for each missing key part of a header row: empresa, revenda, transaction type,
        /// note number, note series and contador, the same six columns the NFE join in
        /// TemMovimentoNfeAsync matches on.
        /// </summary>
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strRevenda = "Nenhuma revenda informada!";
        private const string strTipoTransacao = "Nenhum tipo de transação informado!";
        private const string strNumeroNotaFiscal = "Nenhum número nota fiscal informado!";
        private const string strSerieNotaFiscal = "Nenhuma serie nota fiscal informada!";
        private const string strContador = "Nenhum contador informado!";
        private const string strSerie = "Série";
        #endregion

        public FatMovimentoCapaModulo() : this(null)
        {
        }

        public FatMovimentoCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Start of the reads of one header row into FatMovimentoCapaDadosModel; the callers add the WHERE.
        /// </summary>
        public string SelectFatMovimentoCapa => "SELECT * FROM FAT_MOVIMENTO_CAPA";

        public async Task<int> TemMovimentoNfeAsync(int empresa, int revenda)
        {

            // Only the current-time function differs between Oracle and the other engine; on
            // Oracle, date minus a number counts days, so the "- 3" below gives a cutoff three
            // days back.
            var hora2 = DbContext.IsOracle() ? "SYSDATE" : "CURRENT_TIMESTAMP";

            // Only hora2 is spliced into the text, while empresa and revenda stay bind parameters.
            var comandoSql = @"select count(FMC.EMPRESA)
                                   from FAT_MOVIMENTO_CAPA FMC
                                  inner join FAT_MOVIMENTO_NFE FMN 
                                          on (FMC.EMPRESA = FMN.EMPRESA
                                         and FMC.REVENDA = FMN.REVENDA
                                         and FMC.NUMERO_NOTA_FISCAL = FMN.NUMERO_NOTA_FISCAL
                                         and FMC.SERIE_NOTA_FISCAL = FMN.SERIE_NOTA_FISCAL
                                         and FMC.TIPO_TRANSACAO = FMN.TIPO_TRANSACAO
                                         and FMC.CONTADOR = FMN.CONTADOR)
                                  inner join FAT_TIPO_TRANSACAO FTT 
                                          on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                  where FMC.EMPRESA = :empresa
                                    and FMC.REVENDA = :revenda
                                    and FMC.DTA_ENTRADA_SAIDA > " + hora2 + @" - 3
                                    and FTT.TIPO = 'S'
                                    and FTT.SUBTIPO_TRANSACAO = 'N'";

            // The anonymous object's property names fill :empresa and :revenda; zero means no
            // matching rows in the window, so a pair whose notes are all older than the cutoff
            // returns 0.
            return await DbContext.ExecuteScalarAsync<int>(comandoSql, new { empresa, revenda });
        }
    }
}
