/*
 * Reads invoice data for the company, store and proposal it is given, and lists stock movements of
 * an item that count as in transit to a store. GetDadosNotaFiscal first calls GetContato to read
 * the proposal's CONTATO and only then queries FAT_MOVIMENTO_CAPA by that contact.
 * ListaItensEmTransito resolves the store's own client code through GerRevendaModulo and passes
 * it, with the other filters, to MontaSQLItensEmTransito. All queries go through DbContext with
 * the values placed straight into the SQL text.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo: BaseModulo, IFatMovimentoCapaModulo
    {
        public MelveLin.DTO.Models.Geral.FatMovimentoCapaModel GetDadosNotaFiscal(int empresa, int revenda, int proposta)
        {
            // Starts as an empty model, so a caller gets an empty instance rather than null when
            // the proposal has no contact.
            var retorno = new MelveLin.DTO.Models.Geral.FatMovimentoCapaModel();

            var contato = GetContato(empresa, revenda, proposta);
            // A null CONTATO means the proposal row is absent or has no contact, and the invoice
            // query is skipped.
            if (contato.HasValue)
            {
                var sql = $@"select EMPRESA as Empresa,
                                REVENDA as Revenda,
                                TIPO_TRANSACAO as TipoTransacao,
                                NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 
                                SERIE_NOTA_FISCAL as SerieNotaFiscal, 
                                DTA_ENTRADA_SAIDA as DtaEntradaSaida, 
                                CONTATO as Contato,
                                CONTADOR as Contador
                            from FAT_MOVIMENTO_CAPA
                            where EMPRESA = {empresa}
                            and REVENDA = {revenda}
                            and CONTATO = {contato}
                            and STATUS = 'F'";

                // Only invoice headers with STATUS 'F' that share company, store and contact with
                // the proposal are read.
                retorno = DbContext.Obter<MelveLin.DTO.Models.Geral.FatMovimentoCapaModel>(sql);
            }

            return retorno;
        }

        public int? GetContato(int empresa, int revenda, int proposta)
        {
            var sql = $@"select CONTATO
                            from VEI_PROPOSTA
                            where EMPRESA = {empresa}
                            and REVENDA = {revenda}
                            and PROPOSTA = {proposta}";

            // The nullable type lets an absent proposal or an empty CONTATO surface as null for
            // the HasValue check in GetDadosNotaFiscal.
            return DbContext.ObterScalar<int?>(sql);
        }

        public List<FatMovimentoItemMovimentacaoModel> ListaItensEmTransito(int empresa, int revenda, int codigoItem)
        {
            var geRevendaModulo = new GerRevendaModulo();
            // A store without a client code falls back to 0, so the query then filters on CLIENTE
            // = 0.
            var codigoCliente = geRevendaModulo.ObterRevendaCliente(empresa, revenda) ?? 0;

            // Each row becomes one movement model. CustoMedioTotal is always 0 because the SQL
            // selects a literal for it.
            return DbContext.ObterLista<FatMovimentoItemMovimentacaoModel>(MontaSQLItensEmTransito(empresa, revenda, codigoItem, codigoCliente));
        }

        private string MontaSQLItensEmTransito(int empresa, int revenda, int codigoItem, int codigoCliente)
        {
            // Keeps outbound transfers that the store has not yet entered: TIPO 'S' with
            // SUBTIPO_TRANSACAO 'T', STATUS 'F', issued by another store of the same company and
            // billed to this store's client code. The left join FME looks for a finalized header
            // whose original-transaction columns point back to the transfer.
            // FME.NUMERO_NOTA_FISCAL is null keeps only transfers with no such match. For example,
            // if store 2's client code is 500, an 'S'/'T' note from store 3 to client 500 for the
            // item stays listed until a finalized note referencing store 3's operation and note
            // number exists.
            var sql = $@"SELECT
                            FMC.EMPRESA Empresa,
                            FMC.REVENDA Revenda,
                            FMC.DTA_ENTRADA_SAIDA DataMovimento,
                            FMC.TIPO_TRANSACAO TipoTransacao,
                            FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMI.QUANTIDADE Quantidade,
                            0 CustoMedioTotal,
                            FTT.TIPO TipoMovimento 
                        FROM 
                            FAT_MOVIMENTO_CAPA FMC
                            inner join (SELECT EMPRESA,
                                         REVENDA,
                                         NUMERO_NOTA_FISCAL,
                                         SERIE_NOTA_FISCAL,
                                         TIPO_TRANSACAO,
                                         CONTADOR,
                                         ITEM_ESTOQUE,
                                         QUANTIDADE 
                                    FROM FAT_MOVIMENTO_ITEM) FMI
                                ON (FMI.EMPRESA = FMC.EMPRESA 
                                    AND FMI.REVENDA = FMC.REVENDA
                                    AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                    AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                    AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                    AND FMI.CONTADOR = FMC.CONTADOR)
                            inner join FAT_TIPO_TRANSACAO FTT
                                ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                            left outer join (SELECT EMPRESA,
                                        REVENDA,
                                        NUMERO_NOTA_FISCAL,
                                        SERIE_NOTA_FISCAL, 
                                        TIPO_TRANSACAO, 
                                        CONTADOR, 
                                        DTA_ENTRADA_SAIDA, 
                                        EMPRESA_ORIGINAL_TRANS, 
                                        REVENDA_ORIGINAL_TRANS, 
                                        OPERACAO_ORIGINAL_TRANS,
                                        NF_ORIGINAL_TRANS, 
                                        STATUS 
                                    FROM FAT_MOVIMENTO_CAPA) FME
                                ON (FME.EMPRESA_ORIGINAL_TRANS = FMC.EMPRESA
                                    AND FME.REVENDA_ORIGINAL_TRANS = FMC.REVENDA
                                    AND FME.OPERACAO_ORIGINAL_TRANS = FMC.OPERACAO
                                    AND FME.NF_ORIGINAL_TRANS = FMC.NUMERO_NOTA_FISCAL
                                    AND FME.STATUS = 'F')
                        WHERE
                            FMC.EMPRESA = {empresa}
                            AND FMC.REVENDA <> {revenda}
                            AND FMI.ITEM_ESTOQUE = {codigoItem}
                            AND FMC.CLIENTE = {codigoCliente}
                            AND FMC.STATUS = 'F'
                            AND FMC.OPERACAO is not null
                            AND FME.NUMERO_NOTA_FISCAL is null
                            AND FTT.TIPO = 'S'
                            AND FTT.SUBTIPO_TRANSACAO = 'T' 
                            " + @" ORDER BY 1, 2, 3 ";
            // The ORDER BY 1, 2, 3 in the text sorts the rows by Empresa, Revenda and
            // DataMovimento, the first three selected columns.
            return sql;
        }
    }
}
