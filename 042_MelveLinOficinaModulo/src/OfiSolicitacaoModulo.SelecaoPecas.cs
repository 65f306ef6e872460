/*
 * Queries the workshop service requests in OFI_SOLICITACAO, their requested parts and the parts on
 * an OS. Each method builds SQL text and passes it to DbContext with an anonymous parameter object
 * whose property names match the bind variables, optionally inside the caller's transaction. The
 * move-parts flow runs in this order: SolicitacoesDisponiveisLista checks permissions and lists
 * candidate targets, PecaSelecionada and PecaAuxiliar load the source part, and SolicitacaoDestino
 * loads the chosen target. DefineSequenciaSolicitacao derives a new request number from
 * OFI_ATENDIMENTO without storing it. VerificaCategoriaPecaRENNOTIA reprices a part through its
 * ref argument.
 */
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo: BaseModulo, IOfiSolicitacaoModulo
    {
        /// <summary>
        /// Lists the parts of one OS that can still be charged. A part is kept only when its
        /// request has GAR_RECALL_LANRERIA = 'S', the part's situation is 'R' or 'T', and some
        /// quantity is left after returns. An OS with no such part gives an empty list.
        /// </summary>
        public List<ItensOficinaImprimeOsModel> SelecionaItensOficinaImprimeOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Quantidade and Valor are net of QTD_DEVOLVIDA, with NULL read as zero. Five units at
            // 10.00 with two returned give Quantidade 3 and Valor 30.00. A fully returned part
            // fails the QUANTIDADE filter and is dropped. IndTot reads as 1 when NULL. PA supplies
            // no column, but its join must still match. With no OFI_PARAMETRO row for the empresa
            // and revenda, nothing is returned.
            var sql = @"SELECT OS.NRO_OS NroOs,
                                                                         IE.ITEM_EDICAO ItemEdicao,
                                                                         IE.ITEM_ESTOQUE CodigoItemEstoque,
                                                                         IE.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                                                                         IE.POSICAO_FISCAL PosicaoFiscal,
                                                                         IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                                         IE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                                                         IE.CODIGO_TRIBUTACAO_BONIF CodigoTributacaoBonif,
                                                                         OA.CLIENTE_EMISSAO_NF ClienteEmissaoNf,
                                                                         OA.CLIENTE_FATURAMENTO ClienteFaturamento,
                                                                         IE.IPI_VENDA IpiVenda,
                                                                         IE.ALIQUOTA_IPI AliquotaIpi,
                                                                         CC.DES_CONTATO DesContato,
                                                                         CC.ATIVO_PASSIVO AtivoPassivo,
                                                                         CC.DEPARTAMENTO Departamento,
                                                                         CC.TIPO_CONTATO TipoContato,
                                                                         CC.SUB_TIPO_CONTATO SubTipoContato,
                                                                         CC.FORMA_CONTATO FormaContato,
                                                                         CC.ORIGEM_TRAFEGO OrigemTrafego,
                                                                         OA.VENDEDOR Vendedor,
                                                                         OPO.CONTATO Contato,
                                                                         OPO.ITEM_ESTOQUE ItemEstoque,
                                                                         OPO.NRO_LANCAMENTO NroLancamento,
                                                                         OPO.NRO_SOLICITACAO NroSolicitacao,
                                                                         OPO.VAL_DESCONTO ValDesconto,
                                                                         OPO.PER_DESCONTO PerDesconto,
                                                                         OPO.VAL_DESCONTO_FRANQUIA ValDescontoFranquia,
                                                                         coalesce(OPO.INDTOT, 1) IndTot,
                                                                         OPO.VAL_UNITARIO * (OPO.QUANTIDADE - COALESCE(OPO.QTD_DEVOLVIDA, 0)) Valor,
                                                                         OPO.QUANTIDADE - COALESCE(OPO.QTD_DEVOLVIDA, 0) Quantidade
                                                                    FROM OFI_ORDEM_SERVICO OS,
                                                                         OFI_PECA_OS OPO,
                                                                         PEC_ITEM_ESTOQUE IE,
                                                                         CAC_CONTATO CC,
                                                                         OFI_ATENDIMENTO OA,
                                                                         OFI_PARAMETRO PA,
                                                                         OFI_SOLICITACAO SO
                                                                   where OS.EMPRESA = CC.EMPRESA AND OS.REVENDA = CC.REVENDA AND OS.CONTATO = CC.CONTATO
                                                                     and OS.EMPRESA = OA.EMPRESA AND OS.REVENDA = OA.REVENDA AND OS.CONTATO = OA.CONTATO
                                                                     and OS.EMPRESA = PA.EMPRESA AND OS.REVENDA = PA.REVENDA
                                                                     and OPO.EMPRESA = CC.EMPRESA and OPO.REVENDA = CC.REVENDA AND OPO.NRO_OS = OS.NRO_OS
                                                                     and OPO.EMPRESA = IE.EMPRESA AND OPO.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
                                                                     and OS.EMPRESA = SO.EMPRESA AND OS.REVENDA = SO.REVENDA AND OS.CONTATO = SO.CONTATO AND OPO.NRO_SOLICITACAO = SO.NRO_SOLICITACAO
                                                                     and SO.GAR_RECALL_LANRERIA = 'S'
                                                                     and (OPO.QUANTIDADE > COALESCE(OPO.QTD_DEVOLVIDA, 0))
                                                                     and OPO.SITUACAO IN ('R', 'T')
                                                                     and OS.EMPRESA = :empresa
                                                                     and OS.REVENDA = :revenda
                                                                     and OS.NRO_OS = :nroOs";

            // The three values are bound by name to :empresa, :revenda and :nroOs. When a
            // transaction is given, the read takes part in it.
            return DbContext.ObterLista<ItensOficinaImprimeOsModel>(sql, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Reads one request by its full key: empresa, revenda, contato and nroSolicitacao. The SQL
        /// is built in three pieces so that the second column's expression can change while its
        /// alias stays SituacaoNf. TipoServicoOsPorEncerrarRetorno therefore maps the same way in
        /// both cases.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.TipoServicoOsPorEncerrarRetorno RetornaTipoServicoOsPorEncerrar(int empresa, int revenda, long contato, int nroSolicitacao, bool encerrarOsPorSolicitacao, IDbTransaction transaction = null)
        {

            // The alias TipoServicoOs names the property the row is mapped to. The leading column
            // and the FROM clause are the same for both values of encerrarOsPorSolicitacao.
            var sql = $@"SELECT TIPO_SERVICO_OS TipoServicoOs ";

            // SituacaoNf is selected only when closing by request. Otherwise the column is NULL,
            // so callers can tell "not asked" from the default 'A'.
            if (encerrarOsPorSolicitacao)
            {
                // A NULL invoice situation reads as 'A'.
                sql += @" , COALESCE(SITUACAO_NF, 'A') SituacaoNf ";
            }
            else
            {
                // A literal null keeps the column in the statement, so both forms return the same
                // two columns.
                sql += @" , null SituacaoNf ";
            }

            // Each fragment starts with a space, which keeps the tokens apart when the pieces are
            // joined.
            sql += $@" from OFI_SOLICITACAO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.Obter<TipoServicoOsPorEncerrarRetorno>(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Gives the number for a new request of one attendance. Passing the transaction lets this
        /// read run in the same unit of work as the statements that follow it.
        /// </summary>
        public int DefineSequenciaSolicitacao(int Empresa, int Revenda, long  Contato, IDbTransaction Transaction = null)
        {
            try
            {
                // The stored BRIRAZO_SOLICITACAO plus one; a stored value of 5 gives 6. Nothing
                // here writes the value back, so two calls before an update return the same
                // number.
                return ObterBrirazoSolicitacaoOfiAtendimento(Empresa, Revenda, Contato, Transaction) + 1;                
            }
            catch (Exception exp)
            {                
                // Every failure, including a missing OFI_ATENDIMENTO row, surfaces as a
                // BeltaroException that keeps the original as the inner exception.
                throw new BeltaroException(exp, "Erro ao definir sequencia solicitacao", exp.Message, new StackTrace(true));                
            };
        }

        /// <summary>
        /// Reads the request counter BRIRAZO_SOLICITACAO of one attendance, keyed by empresa,
        /// revenda and contato. DefineSequenciaSolicitacao adds one to the value returned here.
        /// </summary>
        public int ObterBrirazoSolicitacaoOfiAtendimento(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT BRIRAZO_SOLICITACAO Codigo
                                FROM OFI_ATENDIMENTO 
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND CONTATO = :Contato";
            
            // The property names Empresa, Revenda and Contato match the :Empresa, :Revenda and
            // :Contato placeholders exactly.
            var param = new { Empresa, Revenda, Contato };

            // Only the single value selected is used. The key is expected to identify one
            // OFI_ATENDIMENTO row.
            return DbContext.ObterScalar<int>(sql, param, transaction: transaction);
        }

        /// <summary>
        /// Collects the permitted OS categories of every service type used by the contact's
        /// requests. Requests in situation 8 are skipped, and so are service types whose category
        /// list is NULL.
        /// </summary>
        public string RetornaCategoriaOsPermitida(int empresa, int revenda, long contato)
        {
            var categoriaPorSolicitacao = string.Empty;

            // The GROUP BY merges requests that share the same service type pair. A type used by
            // three requests therefore adds its list once. Two rows with the same category list
            // but different TIPO_SERVICO_OS both stay, so the joined string can repeat values.
            // Rows "A,B" and "C" give "A,B,C".
            var registros = DbContext.ObterLista<string>(@" select OTS.CATEGORIA_OS_PERMITIDA
              from OFI_SOLICITACAO OSO, OFI_TIPO_SERVICO OTS
             where OSO.EMPRESA = :empresa
               and OSO.REVENDA = :revenda
               and OSO.CONTATO = :contato
               and OSO.SITUACAO <> 8
               and OTS.EMPRESA = OSO.EMPRESA
               and OTS.REVENDA = OSO.REVENDA
               and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
               and OTS.CATEGORIA_OS_PERMITIDA is not null
             group by OSO.TIPO_SERVICO, OSO.TIPO_SERVICO_OS, OTS.CATEGORIA_OS_PERMITIDA ", new { empresa, revenda, contato });

            foreach (var registro in registros)
            {
                // Each row's category list is appended, comma separated. Row order is not fixed,
                // because the query has no ORDER BY. With no rows the result is an empty string.
                categoriaPorSolicitacao = string.IsNullOrEmpty(categoriaPorSolicitacao) ? registro : categoriaPorSolicitacao + "," + registro;
            }

            return categoriaPorSolicitacao;
        }

        /// <summary>
        /// Counts the contact's requests whose situation is in situacoes, or not in it when notIn
        /// is true. For example, situacoes {"8","9"} with notIn true counts the requests in every
        /// other situation.
        /// </summary>
        public int RetornaCountSolicitacao(int empresa, int revenda, long contato, List<string> situacoes, int? nroSolicitacao = null, bool notIn = false, IDbTransaction transaction = null)
        {
            string sqlSelect = "";

            if (notIn)
            {
                // Dapper expands the list into IN (...). An empty situacoes list gives a statement
                // the database may reject, so callers should pass at least one value.
                sqlSelect = @"select count(NRO_SOLICITACAO)
                                                     from OFI_SOLICITACAO
                                                    where CONTATO = :contato
                                                      and EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and SITUACAO NOT IN :situacoes";
                // When nroSolicitacao is given, that request is left out of the count, for example
                // to ask whether any other request is still open. The same rule applies on both
                // branches.
                if (nroSolicitacao.HasValue)
                {
                    sqlSelect += @" and NRO_SOLICITACAO <> :nroSolicitacao";
                }
                // nroSolicitacao is always part of the parameter object, even when null. It has an
                // effect only when the extra condition was appended.
                return DbContext.ExecuteScalar<int>(sqlSelect, new { empresa, revenda, contato, situacoes, nroSolicitacao }, transaction: transaction);
            }
             
             // This is the default branch. It uses the same statement with IN in place of NOT IN,
             // and the same caution about an empty situacoes list applies.
             sqlSelect = @"select count(NRO_SOLICITACAO)
                                                     from OFI_SOLICITACAO
                                                    where CONTATO = :contato
                                                      and EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and SITUACAO IN :situacoes";
            // Leaves the given request out of the count, exactly as on the NOT IN branch.
            if (nroSolicitacao.HasValue)
            {
                sqlSelect += @" and NRO_SOLICITACAO <> :nroSolicitacao";
            }

            return DbContext.ExecuteScalar<int>(sqlSelect, new { empresa, revenda, contato, situacoes, nroSolicitacao }, transaction: transaction);
        }

        /// <summary>
        /// Looks for a contact's request of the given OS service type whose situation is below 7. A
        /// null tipoServicoOs matches nothing, because TIPO_SERVICO_OS = NULL is never true in SQL.
        /// </summary>
        public ConsultaSolicitacaoPorTipo ConsultaSolicitacaoPorTipo(int empresa, int revenda, long contato, char? tipoServicoOs, IDbTransaction transaction = null)
        {
            var sql = @"SELECT TIPO_SERVICO_OS TipoServicoOs
                                          from OFI_SOLICITACAO
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and CONTATO = :contato
                                           and TIPO_SERVICO_OS = :tipoServicoOs
                                           and SITUACAO < 7";

            // Only TipoServicoOs is read, so the result works as a check that such a request
            // exists.
            return DbContext.Obter<ConsultaSolicitacaoPorTipo>(sql, new { empresa, revenda, contato, tipoServicoOs }, transaction);
        }
             
        /// <summary>
        /// Returns the number of a contact's request in situation '6' or '7', read as a string. The
        /// situations are compared as quoted literals.
        /// </summary>
        public string RetornaSolicitacaoPorSituacoes(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var sql = @"SELECT NRO_SOLICITACAO from OFI_SOLICITACAO
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and CONTATO = :contato
                                                 and SITUACAO in ('6', '7')";

            // The query has no ORDER BY. When several requests match, the SQL does not decide
            // which number comes back.
            return DbContext.Obter<string>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Builds and runs a single-choice picker. It reads OFI_PARAMETRO first, to choose between
        /// workshop sections and service categories as the source of the rows.
        /// </summary>
        public SelRegistro SelRegistroSecao(OfiSecaoSelRegistro request)
        {
            // Only Empresa and Revenda are set on the parameter model. ConsiderarServicoTorre from
            // the row read here chooses the branch below.
            var paramTela = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel() { Empresa = request.Empresa, Revenda = request.Revenda });

            string fCommandText = "";
            string[] Cols;
            // This is the key column for the section branch. The category branch overwrites it.
            string fCampoChave = "Seção";

            // Service-tower revendas pick an OFI_SECAO section per revenda. The others pick a
            // company-wide category, so revenda is bound but not used in that query.
            if (paramTela.ConsiderarServicoTorre != null && paramTela.ConsiderarServicoTorre == 'S')
            {
                // Sections come out in code order. The category query has no ORDER BY.
                fCommandText = @"Select SECAO_OFICINA as Secao,
                                DES_SECAO as Descricao
                           from OFI_SECAO 
                          where EMPRESA = :empresa  
                            and REVENDA = :revenda 
                          order by SECAO_OFICINA";

                // The headers follow the SELECT's column order, so index 0 is the key column and
                // index 1 is the description.
                Cols = new[]
                {
                    "Seção",
                    "Descrição"
                };
            }
            else
            {
                // The category query filters by empresa alone, so every revenda of a company sees
                // the same categories.
                fCommandText = @"Select CATEGORIA_SERVICO as Categoria, 
                        DES_CATEGORIA as Descricao from OFI_CATEGORIA_SERVICO
                          where EMPRESA = :empresa";

                // The key column name must match the first entry of Cols, since fIndice 0 selects
                // it.
                fCampoChave = "Categoria";

                Cols = new[]
                   {
                    "Categoria",
                    "Descrição"
                };
            }

            // fChaveTipoString is false, so the key is not treated as a string. fIndice 0 points
            // at the first column. fSelecionados passes on the selection that came in with the
            // request. Both keys and both parameters come from the request.
            SelRegistro retorno = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = fCampoChave,
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = Cols,
                fCommandText = fCommandText,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = request.Selecionados,
                fCaption = "Selecione a Seção da Oficina",
                Parameters = new { request.Empresa, request.Revenda }
            };

            // The query runs here, so the returned picker already holds its rows.
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// Reads both service type codes of one request by its full key. Unlike its siblings, it
        /// takes a DbTransaction and has no default for it.
        /// </summary>
        public OfiSolicitacaoResponse ObterTipoServicoSolicitacao(int Empresa, int Revenda, long Contato, int NroSolicitacao, DbTransaction transaction)
        {
            // Every fragment begins with a space, so the clauses stay apart after ToString.
            var StrStm = new StringBuilder();
            StrStm.Append(" select TIPO_SERVICO TipoServico, ");
            StrStm.Append("        TIPO_SERVICO_OS TipoServicoOs ");
            StrStm.Append(" from OFI_SOLICITACAO ");
            StrStm.Append(" where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao ");

            return DbContext.Obter<OfiSolicitacaoResponse>(StrStm.ToString(), new { Empresa, Revenda, Contato, NroSolicitacao }, transaction);            
        }

        /// <summary>
        /// Loads one requested part, identified by request and entry number. It adds item data from
        /// PEC_ITEM_ESTOQUE and the mechanic of any OS part created from that entry.
        /// </summary>
        public List<AlterarPecasSelecionada> PecaSelecionada(int empresa, int revenda, int contato, int solicitacaoOrigem, int nroLancamento)
        {
            // Each item column is its own subquery on the same item key. A missing stock item
            // therefore leaves those columns NULL instead of dropping the row. The left joins keep
            // a part that never reached an OS, with MECANICO and NOME NULL. Two OS parts from the
            // same entry with different mechanics give two rows, because DISTINCT merges only
            // identical rows.
            var sql = $@"
                   
           SELECT DISTINCT
       SOL.EMPRESA AS Empresa,
       SOL.REVENDA AS Revenda,
       SOL.CONTATO AS Contato,
       SOL.NRO_SOLICITACAO AS NroSolicitacao,
       SOL.NRO_LANCAMENTO AS NroLancamento,
       SOL.MOTIVO_CANCELAMENTO AS MotivoCancelamento,
       SOL.REVENDA_ESTOQUE AS RevendaEstoque,
       SOL.SITUACAO AS Situacao,
       SOL.KIT AS Kit,
       SOL.ITEM_ESTOQUE AS ItemEstoque,
       SOL.QUANTIDADE AS Quantidade,
       SOL.QTD_ALOCADA AS QtdAlocada,
       SOL.VAL_UNITARIO AS ValUnitario,
       SOL.VAL_DESCONTO AS ValDesconto,
       SOL.PER_DESCONTO AS PerDesconto,
       SOL.VAL_AJUSTADO AS ValAjustado,
       SOL.TIPO_DESCONTO AS TipoDesconto,
       SOL.DTA_SOLICITACAO AS DtaSolicitacao,
       SOL.ORDEM_COMPRA_CLIENTE AS OrdemCompraCliente,
       SOL.ITEM_ESTOQUE_PUB_PAF AS ItemEstoquePubPaf,
       SOL.PECA_FABRICA AS PecaFabrica,
       (SELECT ITEM_ESTOQUE_PUB
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS ITEM_ESTOQUE_PUB,
       (SELECT MARCA
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS MARCA,
       (SELECT POSICAO_FISCAL
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS POSICAO_FISCAL,
       (SELECT PCT_PIS_IMPORTA
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS PCT_PIS_IMPORTA,
       (SELECT DES_ITEM_ESTOQUE
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS DES_ITEM_ESTOQUE,
       (SELECT PRECO_PUBLICO_ATUAL
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS PRECO_PUBLICO_ATUAL,
       (SELECT IPI_VENDA
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS IPI_VENDA,
       (SELECT ALIQUOTA_IPI
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS ALIQUOTA_IPI,
       (SELECT GRUPO_DESCONTO
          FROM PEC_ITEM_ESTOQUE
         WHERE EMPRESA = SOL.EMPRESA
           AND ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AS GRUPO_DESCONTO,
       MEC.MECANICO,
       MEC.NOME
  FROM OFI_PECA_SOLICITADA SOL
  LEFT OUTER JOIN OFI_PECA_OS POS
    ON POS.EMPRESA = SOL.EMPRESA
   AND POS.REVENDA = SOL.REVENDA
   AND POS.CONTATO = SOL.CONTATO
   AND POS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO
   AND POS.NRO_LANCAMENTO_SOL = SOL.NRO_LANCAMENTO
  LEFT OUTER JOIN OFI_MECANICO MEC
    ON MEC.EMPRESA = POS.EMPRESA
   AND MEC.REVENDA = POS.REVENDA
   AND MEC.MECANICO = POS.MECANICO
 WHERE SOL.EMPRESA = :empresa
   AND SOL.REVENDA = :revenda
   AND SOL.CONTATO = :contato 
   AND SOL.NRO_SOLICITACAO = :solicitacaoOrigem
   AND SOL.NRO_LANCAMENTO = :nroLancamento
 ORDER BY SOL.NRO_LANCAMENTO

            
            ";

            // All five values are bound by name. Without a transaction parameter, the read runs
            // outside any caller transaction.
            return DbContext.ObterLista<AlterarPecasSelecionada>(sql, new { empresa, revenda, contato, solicitacaoOrigem, nroLancamento });
        }

        /// <summary>
        /// Loads the request chosen as the target for moved parts, with its OS service type code
        /// spelled out in TipoSolicitacao.
        /// </summary>
        public List<AlterarPecasOutrasSolicitacoes> SolicitacaoDestino(int empresa, int revenda, int contato, int solicitacaoDestino)
        {
            // The inner join returns an empty list if the request's service type has no
            // OFI_TIPO_SERVICO row. A type code outside the five listed gives TipoSolicitacao
            // NULL, while 'G', for example, gives 'GARANTIA'.
            var sql = $@"
                    SELECT 
    OFS.EMPRESA AS Empresa,
    OFS.REVENDA AS Revenda,
    OFS.POLITICA_PRECO_PECA AS PoliticaPrecoPeca,
    OFS.NRO_ORCAMENTO AS NroOrcamento,
    OFS.NRO_SOLICITACAO AS NroSolicitacao, 
    OFS.DES_SOLICITACAO AS Solicitacao,
    OFS.TIPO_SERVICO_OS AS TipoServicoOs,
    CASE 
        WHEN OFS.TIPO_SERVICO_OS = 'E' THEN 'EXTERNA'
        WHEN OFS.TIPO_SERVICO_OS = 'G' THEN 'GARANTIA'
        WHEN OFS.TIPO_SERVICO_OS = 'I' THEN 'INTERNA'
        WHEN OFS.TIPO_SERVICO_OS = 'R' THEN 'REVISAO'
        WHEN OFS.TIPO_SERVICO_OS = 'C' THEN 'CONTRATO PMS'
        ELSE NULL
    END AS TipoSolicitacao,
    OTS.TIPO_SERVICO AS TipoServico
FROM 
    OFI_SOLICITACAO OFS
INNER JOIN 
    OFI_TIPO_SERVICO OTS 
ON 
    OTS.EMPRESA = OFS.EMPRESA 
    AND OTS.REVENDA = OFS.REVENDA 
    AND OTS.TIPO_SERVICO = OFS.TIPO_SERVICO
WHERE 
    OFS.EMPRESA = :empresa
    AND OFS.REVENDA = :revenda
    AND OFS.CONTATO = :contato
    AND OFS.NRO_SOLICITACAO = :solicitacaoDestino

            
            ";

            return DbContext.ObterLista<AlterarPecasOutrasSolicitacoes>(sql, new { empresa, revenda, contato, solicitacaoDestino });
        }

        /// <summary>
        /// Lists the contact's other requests that can receive moved parts. The current user's
        /// permissions are checked first, so a refusal throws before any query runs.
        /// </summary>
        public List<AlterarPecasOutrasSolicitacoes> SolicitacoesDisponiveisLista(int empresa, int revenda, int contato, int solicitacaoOrigem)
        {
            // The user id comes from the request context as a string and is converted with ToInt
            // for both permission checks.
            string idUser = ContextRequest.ContextUser();

            // Function 551 gates the whole move-parts flow. Error code 412 lets callers tell a
            // permission refusal apart from a query failure.
            if (new FuncoesGerais().PermissaoFuncao(idUser.ToInt(), 551) == false)
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "551"), (StackTrace)null, 412);
            }

            // Having a budget number (NroOrcamento) marks the source request as quoted. Moving its
            // parts then needs function 97 on top of 551, and the check runs before any rows are
            // read.
            if ((new OfiSolicitacaoModulo()).ObterOfiSolicitacao(empresa, revenda, contato, solicitacaoOrigem).NroOrcamento.HasValue && !new FuncoesGerais().PermissaoFuncao(idUser.ToInt(), 97))
            {
                throw new BeltaroException("Usuário não possui permissão para excluir item orçado. Função (97).", (StackTrace)null, 412);
            }

            // A request is a valid target unless it is the source request itself or its situation
            // is 8 or 9. The CASE labels the type in the same way as SolicitacaoDestino, and the
            // inner join drops requests whose service type has no row.
            string sql = @" SELECT OFS.EMPRESA AS Empresa,
                                   OFS.REVENDA AS Revenda,
                                   OFS.POLITICA_PRECO_PECA AS PoliticaPrecoPeca,
                                   OFS.NRO_ORCAMENTO AS NroOrcamento,
                                   OFS.NRO_SOLICITACAO AS NroSolicitacao,
                                   OFS.DES_SOLICITACAO AS Solicitacao,
                                   OFS.TIPO_SERVICO_OS AS TipoServicoOs,
                                   CASE
                                     WHEN OFS.TIPO_SERVICO_OS = 'E' THEN
                                      'EXTERNA'
                                     WHEN OFS.TIPO_SERVICO_OS = 'G' THEN
                                      'GARANTIA'
                                     WHEN OFS.TIPO_SERVICO_OS = 'I' THEN
                                      'INTERNA'
                                     WHEN OFS.TIPO_SERVICO_OS = 'R' THEN
                                      'REVISAO'
                                     WHEN OFS.TIPO_SERVICO_OS = 'C' THEN
                                      'CONTRATO PMS'
                                   END AS TipoSolicitacao,
                                   OTS.TIPO_SERVICO AS TipoServico
                              FROM OFI_SOLICITACAO OFS
                             INNER JOIN OFI_TIPO_SERVICO OTS ON OTS.EMPRESA = OFS.EMPRESA
                                                            AND OTS.REVENDA = OFS.REVENDA
                                                            AND OTS.TIPO_SERVICO = OFS.TIPO_SERVICO
                             WHERE OFS.EMPRESA = :empresa
                               AND OFS.REVENDA = :revenda
                               AND OFS.CONTATO = :contato
                               AND OFS.NRO_SOLICITACAO <> :solicitacaoOrigem
                               AND OFS.SITUACAO not in (8,9) ";

            return DbContext.ObterLista<AlterarPecasOutrasSolicitacoes>(sql, new { empresa, revenda, contato, solicitacaoOrigem });
        }

        /// <summary>
        /// Re-reads the selected source part. ProxNumeroLancamento holds the highest entry number
        /// already used in the target request, not the next one: with entries 1 to 4 it is 4, and
        /// the next free number is that plus one. When the target has no parts, it is NULL.
        /// </summary>
        public List<AlterarPecasSelecionada> PecaAuxiliar(AlterarPecasSelecionada dsPeca, int solicitacaoDestino)
        {
            // The source part is matched on item as well as entry number, so a stale dsPeca whose
            // item changed returns an empty list rather than another part.
            string sqlSelecao = $@"
                   
            SELECT 
            OPS.EMPRESA AS Empresa,
            OPS.REVENDA AS Revenda,
            OPS.CONTATO AS Contato,
            OPS.NRO_SOLICITACAO AS NroSolicitacao,
            OPS.NRO_LANCAMENTO AS NroLancamento,

                    (SELECT MAX(NRO_LANCAMENTO) 
                     FROM OFI_PECA_SOLICITADA OPS2
                     WHERE OPS2.EMPRESA = OPS.EMPRESA 
                       AND OPS2.REVENDA = OPS.REVENDA 
                       AND OPS2.CONTATO = OPS.CONTATO 
                       AND OPS2.NRO_SOLICITACAO =:solicitacaoDestino) AS ProxNumeroLancamento, 
                    OPS.MOTIVO_CANCELAMENTO AS MotivoCancelamento,
                    OPS.REVENDA_ESTOQUE AS RevendaEstoque,
                    OPS.SITUACAO AS Situacao,
                    OPS.KIT AS Kit,
                    OPS.ITEM_ESTOQUE AS ItemEstoque,
                    OPS.QUANTIDADE AS Quantidade,
                    OPS.QTD_ALOCADA AS QtdAlocada,
                    OPS.VAL_UNITARIO AS ValUnitario,
                    OPS.VAL_DESCONTO AS ValDesconto,
                    OPS.PER_DESCONTO AS PerDesconto,
                    OPS.VAL_AJUSTADO AS ValAjustado,
                    OPS.TIPO_DESCONTO AS TipoDesconto,
                    OPS.ORDEM_COMPRA_CLIENTE AS OrdemCompraCliente,
                    OPS.ITEM_ESTOQUE_PUB_PAF AS ItemEstoquePubPaf,
                    OPS.PECA_FABRICA AS PecaFabrica
                   
                FROM 
                    OFI_PECA_SOLICITADA OPS
                WHERE 
                    OPS.EMPRESA =:Empresa
                    AND OPS.REVENDA =:Revenda
                    AND OPS.CONTATO =:Contato
                    AND OPS.NRO_SOLICITACAO =:NroSolicitacao
                    AND OPS.ITEM_ESTOQUE =:ItemEstoque
                    AND OPS.NRO_LANCAMENTO =:NroLancamento
            ";

            // solicitacaoDestino is bound only in the MAX subquery. The other values are bound
            // from dsPeca's properties, whose names match the :Empresa-style placeholders.
            return DbContext.ObterLista<AlterarPecasSelecionada>(sqlSelecao, new
            {
                dsPeca.Empresa,
                dsPeca.Revenda,
                dsPeca.Contato,
                dsPeca.NroSolicitacao,
                dsPeca.ItemEstoque,
                dsPeca.NroLancamento,
                solicitacaoDestino
            });
        }
        /// <summary>
        /// Decides whether a part's category is priced from its replacement cost under the given
        /// service type, and if so rewrites novoValorPeca. The return value tells the caller
        /// whether the price was replaced.
        /// </summary>
        public bool VerificaCategoriaPecaRENNOTIA(int itemEstoque, string tipoServico, int codigoEmpresa, int codigoRevenda, ref double novoValorPeca, int categoria)
        {
            // Stays false unless one of the type's category codes equals categoria.
            bool peca = false;
            // The revenda's data, including its brand, is loaded on every call, before itemEstoque
            // is checked.
            var revendaModulo = new GerRevendaModulo(codigoEmpresa, codigoRevenda);

            // Only revendas of brand "RENNOTIA" reprice, and only real stock items (itemEstoque > 0);
            // everything else returns false without reading the service type.
            if (revendaModulo.Marca == "RENNOTIA" && itemEstoque > 0)
            {
                // The service type is looked up by code for this empresa and revenda, with no
                // transaction.
                var tipoServicoMecanica = new OfiTipoServicoModulo().GetTipoServicoModelByTipoServico(codigoEmpresa, codigoRevenda, tipoServico, null);

                // A missing type, an empty category list or a percentage of zero or less leaves
                // the price untouched and returns false.
                if (tipoServicoMecanica != null && !string.IsNullOrEmpty(tipoServicoMecanica.CategoriasPeca) && tipoServicoMecanica.PercentualPrecoRepos > 0)
                {
                    // Each run of digits in the category list is read as one code, so with "12,3"
                    // only categories 12 and 3 match. Any separator format works.
                    peca = Regex.Split(tipoServicoMecanica.CategoriasPeca, @"\D+").Any(c => int.TryParse(c, out var codigo) && codigo == categoria);

                    if (peca)
                    {
                        // The replacement cost is computed only after a category matches, so parts
                        // that don't match never start this lookup.
                        var valorMedio = new FuncoesGerais().CalculaCustoReposicao(codigoEmpresa, codigoRevenda, itemEstoque);
                        // Adds the type's replacement percentage on top of the replacement cost: a
                        // cost of 200 with PercentualPrecoRepos 15 gives 200 * 115 / 100 = 230.
                        // novoValorPeca is written only on this path; on every false return it
                        // keeps the value the caller passed in.
                        novoValorPeca = valorMedio * (Convert.ToDouble(tipoServicoMecanica.PercentualPrecoRepos) + 100) / 100;
                    }
                }
            }

            return peca;
        }
    }
}
