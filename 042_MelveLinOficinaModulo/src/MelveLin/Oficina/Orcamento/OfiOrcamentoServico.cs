/*
 * Builds a budget view of one contact's workshop requests: ObterSolicitacoes reads the matching
 * OFI_SOLICITACAO rows and, for each one, loads its part and service lines and their gross and net
 * totals, then adds those totals into running sums on the returned object. Each query is built as
 * SQL text with the arguments concatenated in and is run through GetData on the shared
 * Utils.Conexao instance, with no transaction. The totals methods report through ref parameters
 * rather than return values. The list methods and ObterOficinaParametro map DataSet rows into new
 * model objects.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Oficina.Orcamento
{
    public class OfiOrcamentoServico
    {
        /// <summary>
        /// The query always filters on pEmpresa, pRevenda and pContato. It adds the TIPO_SERVICO_OS
        /// condition only when pTipoServicoOS is non-empty, and the NRO_SOLICITACAO condition only
        /// when pNumeroSolicitacao is positive, so the defaults "" and 0 mean no filter on those
        /// columns.
        /// </summary>
        public RetornoOficinaSolicitacaoModels ObterSolicitacoes(int pEmpresa, int pRevenda, int pContato, string pTipoServicoOS = "", int pNumeroSolicitacao = 0)
        {
            string sql = string.Empty;
            RetornoOficinaSolicitacaoModels retorno = new RetornoOficinaSolicitacaoModels();
            sql = " select EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_ORCAMENTO, " +
                  "        DES_SOLICITACAO, SITUACAO, TIPO_SERVICO_OS, TIPO_SERVICO" +
                  " from OFI_SOLICITACAO" +
                  " where " +
                  "   EMPRESA = " + pEmpresa.ToString() +
                  "   and " +
                  "   REVENDA = " + pRevenda.ToString() +
                  "   and " +
                  "   CONTATO = " + pContato.ToString();
            if(!string.IsNullOrEmpty(pTipoServicoOS))
            {
                // Doubling each single quote keeps the value inside the SQL literal; for example,
                // O'S becomes 'O''S'.
                sql += " and TIPO_SERVICO_OS = '" + pTipoServicoOS.ToString().Replace("'", "''") + "' ";
            }
            if(pNumeroSolicitacao > 0)
            {
                sql += " and NRO_SOLICITACAO = " + pNumeroSolicitacao.ToString();
            }

            // The DataSet is disposed at the end of the using block, so every read from it happens
            // inside the loop.
            using(DataSet ds = Utils.Conexao.GetInstance().GetData(sql, null))
            {
                // Each request row triggers four more queries: the parts list, the services list,
                // the part totals and the service totals. A contact with 10 requests therefore
                // runs 41 queries in all.
                foreach(DataRow dr in ds.Tables[0].Rows)
                {
                    OficinaSolicitacaoModels oficinaSolicitacaoModels = new OficinaSolicitacaoModels();
                    oficinaSolicitacaoModels.Empresa = dr["EMPRESA"].ToString().ToInt();
                    oficinaSolicitacaoModels.Revenda = dr["REVENDA"].ToString().ToInt();
                    oficinaSolicitacaoModels.Contato = dr["CONTATO"].ToString().ToInt();
                    oficinaSolicitacaoModels.NumeroSolicitacao = dr["NRO_SOLICITACAO"].ToString().ToInt();
                    oficinaSolicitacaoModels.NumeroOrcamento = dr["NRO_ORCAMENTO"].ToString().ToInt();
                    oficinaSolicitacaoModels.DescricaoSolicitacao = dr["DES_SOLICITACAO"].ToString();
                    oficinaSolicitacaoModels.Situacao = dr["SITUACAO"].ToString().ToInt();
                    oficinaSolicitacaoModels.TipoServicoOS = dr["TIPO_SERVICO_OS"].ToString();
                    oficinaSolicitacaoModels.TipoServico = dr["TIPO_SERVICO"].ToString();
                    // The lists match only the four key columns, so they include every line of the
                    // request, even those with TIPO_DESCONTO 'I' that the totals leave out.
                    oficinaSolicitacaoModels.Pecas = ObterListaPecas(dr["EMPRESA"].ToString().ToInt(), dr["REVENDA"].ToString().ToInt(), dr["CONTATO"].ToString().ToInt(), dr["NRO_SOLICITACAO"].ToString().ToInt());
                    oficinaSolicitacaoModels.Servicos = ObterListaServicos(dr["EMPRESA"].ToString().ToInt(), dr["REVENDA"].ToString().ToInt(), dr["CONTATO"].ToString().ToInt(), dr["NRO_SOLICITACAO"].ToString().ToInt());
                    // These start at zero because ObterTotalPecas assigns them only when a result
                    // table comes back; otherwise the request keeps a total of 0.
                    float totalPecas = 0;
                    float totalPecasLiquido = 0;
                    // Unlike the lists, the totals also match the NRO_ORCAMENTO and
                    // TIPO_SERVICO_OS taken from this same row.
                    ObterTotalPecas(dr["EMPRESA"].ToString().ToInt(), dr["REVENDA"].ToString().ToInt(), dr["CONTATO"].ToString().ToInt(), dr["NRO_SOLICITACAO"].ToString().ToInt(), dr["NRO_ORCAMENTO"].ToString().ToInt(), dr["TIPO_SERVICO_OS"].ToString(), ref totalPecas, ref totalPecasLiquido);
                    oficinaSolicitacaoModels.TotalPecas = totalPecas;
                    oficinaSolicitacaoModels.TotalPecasLiquido = totalPecasLiquido;

                    float totalServicos = 0;
                    float totalServicosLiquido = 0;
                    ObterTotalServicos(dr["EMPRESA"].ToString().ToInt(), dr["REVENDA"].ToString().ToInt(), dr["CONTATO"].ToString().ToInt(), dr["NRO_SOLICITACAO"].ToString().ToInt(), dr["NRO_ORCAMENTO"].ToString().ToInt(), dr["TIPO_SERVICO_OS"].ToString(), ref totalServicos, ref totalServicosLiquido);
                    oficinaSolicitacaoModels.TotalServicos = totalServicos;
                    oficinaSolicitacaoModels.TotalServicosLiquido = totalServicosLiquido;
                    // For example, parts at 100 gross and 90 net with services at 50 gross and 45
                    // net give Total 150 and TotalLiquido 135.
                    oficinaSolicitacaoModels.Total = oficinaSolicitacaoModels.TotalPecas + oficinaSolicitacaoModels.TotalServicos;
                    oficinaSolicitacaoModels.TotalLiquido = oficinaSolicitacaoModels.TotalPecasLiquido + oficinaSolicitacaoModels.TotalServicosLiquido;

                    // Each request's totals are added into the sums on retorno, so those sums
                    // cover all the requests the query returned.
                    retorno.TotalPecas += oficinaSolicitacaoModels.TotalPecas;
                    retorno.TotalPecasLiquidas += oficinaSolicitacaoModels.TotalPecasLiquido;
                    retorno.TotalServico += oficinaSolicitacaoModels.TotalServicos;
                    retorno.TotalServicoLiquido += oficinaSolicitacaoModels.TotalServicosLiquido;
                    retorno.Total += oficinaSolicitacaoModels.Total;
                    retorno.TotalLiquido += oficinaSolicitacaoModels.TotalLiquido;
                    retorno.OficinaSolicitacao.Add(oficinaSolicitacaoModels);
                }
            }
            return retorno;
        }


        /// <summary>
        /// Sums the part lines of one request, inner-joined to PEC_ITEM_ESTOQUE by item, and leaves
        /// out lines whose TIPO_DESCONTO is 'I'. Gross is quantity × unit price, and net is gross
        /// minus the line discount. For example, 2 × 10.00 with a 3.00 discount plus 1 × 5.00 with
        /// none give TOT_PECAS 25 and TOT_PECAS_LIQ 22.
        /// </summary>
        public void ObterTotalPecas(int pEmpresa, int pRevenda, int pNumeroContato, int pNumeroSolicitacao, int pNumeroOrcamento, string pTipoServicoOS, ref float rTotalPeca, ref float rTotalPecaLiquido)
        {
            string sql = string.Empty;
            sql = " Select sum(ps.quantidade * ps.val_unitario) TOT_PECAS," +
                  "        sum((ps.quantidade * ps.val_unitario) - ps.val_desconto) TOT_PECAS_LIQ" +
                  "  from OFI_SOLICITACAO SS," +
                  "  OFI_PECA_SOLICITADA PS, PEC_ITEM_ESTOQUE IE" +
                  "  where IE.EMPRESA = " + pEmpresa.ToString() +
                  "   and IE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE" +
                  "    and PS.EMPRESA = SS.EMPRESA" +
                  "    and PS.REVENDA = SS.REVENDA" +
                  "    and PS.CONTATO = SS.CONTATO" +
                  "    and PS.NRO_SOLICITACAO = SS.NRO_SOLICITACAO" +
                  "    and PS.TIPO_DESCONTO <> 'I'" +

                  "    and SS.EMPRESA = " + pEmpresa.ToString() +
                  "   and SS.REVENDA = " + pRevenda.ToString() +
                  "   and SS.CONTATO = " + pNumeroContato.ToString() +
                  "   and SS.NRO_SOLICITACAO = " + pNumeroSolicitacao.ToString() +
                  "   and SS.NRO_ORCAMENTO = " + pNumeroOrcamento.ToString() +
                  "   and SS.TIPO_SERVICO_OS in ('" + (pTipoServicoOS ?? string.Empty).Replace("'", "''") + "')";

            DataSet ds = Utils.Conexao.GetInstance().GetData(sql, null);

            // An aggregate without GROUP BY returns one row even when no line matches, with NULL
            // sums, so Rows[0] exists whenever the table does. A NULL sum reaches ToFloat as an
            // empty string through DBNull's ToString.
            if(ds.Tables.Count > 0)
            {
                rTotalPeca = (float)ds.Tables[0].Rows[0]["TOT_PECAS"].ToString().ToFloat();
                rTotalPecaLiquido = (float)ds.Tables[0].Rows[0]["TOT_PECAS_LIQ"].ToString().ToFloat();
            }
        }

        /// <summary>
        /// Works like the part totals but over OFI_SERVICO_SOLICITADO, inner-joined to OFI_SERVICO
        /// by company and service. Only lines whose service exists in OFI_SERVICO are counted, and
        /// those with TIPO_DESCONTO 'I' are left out.
        /// </summary>
        public void ObterTotalServicos(int pEmpresa, int pRevenda, int pNumeroContato, int pNumeroSolicitacao, int pNumeroOrcamento, string pTipoServicoOS, ref float refTotalServicos, ref float refTotalServicosLiquido)
        {
            string sql = string.Empty;
            sql = " Select sum(so.quantidade * so.val_unitario) TOT_SERVICOS," +
                  "        sum((so.quantidade * so.val_unitario) - so.val_desconto) TOT_SERVICOS_LIQ " +
                  "  from OFI_SOLICITACAO SS, OFI_SERVICO_SOLICITADO SO, OFI_SERVICO SERV" +
                  "  where SERV.EMPRESA = SO.EMPRESA" +
                  "    and SERV.SERVICO = SO.SERVICO" +
                  "    and SO.EMPRESA = SS.EMPRESA" +
                  "      and SO.REVENDA = SS.REVENDA" +
                  "      and SO.CONTATO = SS.CONTATO" +
                  "      and SO.NRO_SOLICITACAO = SS.NRO_SOLICITACAO" +
                  "    and SO.TIPO_DESCONTO <> 'I'" +

                  "    and SS.EMPRESA = " + pEmpresa.ToString() +
                  "   and SS.REVENDA = " + pRevenda.ToString() +
                  "   and SS.CONTATO = " + pNumeroContato.ToString() +
                  "   and SS.NRO_SOLICITACAO = " + pNumeroSolicitacao.ToString() +
                  "   and SS.NRO_ORCAMENTO = " + pNumeroOrcamento.ToString() +
                  "   and SS.TIPO_SERVICO_OS in ('" + (pTipoServicoOS ?? string.Empty).Replace("'", "''") + "')";

            var ds = Utils.Conexao.GetInstance().GetData(sql, null);

            // The ref values are left untouched when no table comes back, so callers must preset
            // them, as ObterSolicitacoes does with zeros.
            if(ds.Tables.Count > 0)
            {
                refTotalServicos = (float)ds.Tables[0].Rows[0]["TOT_SERVICOS"].ToString().ToFloat();
                refTotalServicosLiquido = (float)ds.Tables[0].Rows[0]["TOT_SERVICOS_LIQ"].ToString().ToFloat();
            }
        }

        /// <summary>
        /// Lines come back in NRO_LANCAMENTO order. The inner join to PEC_ITEM_ESTOQUE in the same
        /// company drops lines without a matching stock item and supplies DES_ITEM_ESTOQUE as the
        /// part description.
        /// </summary>
        public List<OficinaSolicitacaoPecaModels> ObterListaPecas(int pEmpresa, int pRevenda, int pNumeroContato, int pNumeroSolicitacao)
        {
            List<OficinaSolicitacaoPecaModels> retorno = new List<OficinaSolicitacaoPecaModels>();
            string sql = string.Empty;
            sql = " Select PS.EMPRESA, PS.REVENDA, PS.CONTATO, PS.NRO_SOLICITACAO, PS.NRO_LANCAMENTO, PS.ITEM_ESTOQUE," +
                  "        IE.DES_ITEM_ESTOQUE, PS.QUANTIDADE, PS.VAL_UNITARIO, PS.VAL_DESCONTO, PS.PER_DESCONTO" +
                  "  from OFI_PECA_SOLICITADA PS, PEC_ITEM_ESTOQUE IE " +
                  "  where IE.EMPRESA = " + pEmpresa.ToString() +
                  "   and IE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE " +
                  "    and PS.EMPRESA = " + pEmpresa.ToString() +
                  "   and PS.REVENDA = " + pRevenda.ToString() +
                  "   and PS.CONTATO = " + pNumeroContato.ToString() +
                  "   and PS.NRO_SOLICITACAO = " + pNumeroSolicitacao.ToString() +
                  " order by PS.NRO_LANCAMENTO";

            DataSet ds = Utils.Conexao.GetInstance().GetData(sql, null);

            foreach(DataRow row in ds.Tables[0].Rows)
            {
                OficinaSolicitacaoPecaModels oficinaSolicitacaoPecaModels = new OficinaSolicitacaoPecaModels();
                oficinaSolicitacaoPecaModels.Empresa = row["EMPRESA"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.Revenda = row["REVENDA"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.Contato = row["CONTATO"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.NumeroSolicitacao = row["NRO_SOLICITACAO"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.NumeroLancamento = row["NRO_LANCAMENTO"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.ItemEstoque = row["ITEM_ESTOQUE"].ToString().ToInt();
                oficinaSolicitacaoPecaModels.DescricaoPeca = row["DES_ITEM_ESTOQUE"].ToString();
                oficinaSolicitacaoPecaModels.Quantidade = (float)row["QUANTIDADE"].ToString().ToFloat();
                oficinaSolicitacaoPecaModels.ValorUnitario = (float)row["VAL_UNITARIO"].ToString().ToFloat();
                oficinaSolicitacaoPecaModels.ValorDesconto = (float)row["VAL_DESCONTO"].ToString().ToFloat();
                oficinaSolicitacaoPecaModels.PercentualDesconto = (float)row["PER_DESCONTO"].ToString().ToFloat();
                // Aprovacao is set to 'S' for every line rather than read from the database.
                oficinaSolicitacaoPecaModels.Aprovacao = 'S';
                retorno.Add(oficinaSolicitacaoPecaModels);
            }
            return retorno;
        }
        /// <summary>
        /// Reads one request's service lines from OFI_SERVICO_SOLICITADO alone, in NRO_LANCAMENTO
        /// order. Only the columns copied into the model below reach the caller.
        /// </summary>
        public List<OficinaSolicitacaoServicoModels> ObterListaServicos(int pEmpresa, int pRevenda, int pNumeroContato, int pNumeroSolicitacao)
        {
            List<OficinaSolicitacaoServicoModels> retorno = new List<OficinaSolicitacaoServicoModels>();
            string sql = string.Empty;
            sql = " Select EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_LANCAMENTO, SITUACAO, ESPECIALIDADE, MECANICO, KIT, SERVICO," +
                  "        QUANTIDADE, VAL_UNITARIO, VAL_DESCONTO, PER_DESCONTO, VAL_AJUSTADO, TIPO_DESCONTO, AGENDADO, DESCRICAO, MAODEOBRA_PAF," +
                  "        OIID_ILS, SERVICO_FABRICA" +
                  "  from OFI_SERVICO_SOLICITADO " +
                  "  where EMPRESA = " + pEmpresa.ToString() +
                  "   and REVENDA = " + pRevenda.ToString() +
                  "   and CONTATO = " + pNumeroContato.ToString() +
                  "   and NRO_SOLICITACAO = " + pNumeroSolicitacao.ToString() +
                  " order by NRO_LANCAMENTO";

            DataSet ds = Utils.Conexao.GetInstance().GetData(sql, null);

            foreach(DataRow row in ds.Tables[0].Rows)
            {
                OficinaSolicitacaoServicoModels oficinaSolicitacaoServicoModels = new OficinaSolicitacaoServicoModels();
                oficinaSolicitacaoServicoModels.Empresa = row["EMPRESA"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.Revenda = row["REVENDA"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.Contato = row["CONTATO"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.NumeroSolicitacao = row["NRO_SOLICITACAO"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.NumeroLancamento = row["NRO_LANCAMENTO"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.Servico = row["SERVICO"].ToString().ToInt();
                oficinaSolicitacaoServicoModels.Quantidade = (float)row["QUANTIDADE"].ToString().ToFloat();
                oficinaSolicitacaoServicoModels.ValorUnitario = (float)row["VAL_UNITARIO"].ToString().ToFloat();
                oficinaSolicitacaoServicoModels.ValorDesconto = (float)row["VAL_DESCONTO"].ToString().ToFloat();
                oficinaSolicitacaoServicoModels.PercentualDesconto = (float)row["PER_DESCONTO"].ToString().ToFloat();
                oficinaSolicitacaoServicoModels.Desricao = row["DESCRICAO"].ToString();
                // Every service line gets the same fixed 'S' as the part lines.
                oficinaSolicitacaoServicoModels.Aprovacao = 'S';
                retorno.Add(oficinaSolicitacaoServicoModels);
            }
            return retorno;
        }

        /// <summary>
        /// Reads the OFI_PARAMETRO row for pEmpresa and pRevenda and copies eight of its columns
        /// into a new model.
        /// </summary>
        public OficinaParametroServicoModels ObterOficinaParametro(int pEmpresa, int pRevenda)
        {
            string sql = string.Empty;
            sql = " Select EMPRESA, REVENDA, TIPO_OS, SERVICO_INTERNO, HORA_EMISSAO, GRAVA_NRO_ROMANEIO," +
                  "        IMPRIME_CUPOM, POLITICA_PADRAO," +
                  "        AUT_ABRIR_OS_MESMO_TIPO_EXT, AUT_ABRIR_OS_MESMO_TIPO_INT," +
                  "        AUT_ABRIR_OS_MESMO_TIPO_GAR, AUT_ABRIR_OS_MESMO_TIPO_REV, " +
                  "        AUTORIZAR_ORCAMENTO, TIPO_SERV_AUT_MESMO_TIPO_EXT," +
                  "        TIPO_SERV_AUT_MESMO_TIPO_INT, TIPO_SERV_AUT_MESMO_TIPO_GAR," +
                  "        TIPO_SERV_AUT_MESMO_TIPO_REV" +
                  "   from OFI_PARAMETRO" +
                  "  where EMPRESA = " + pEmpresa.ToString() +
                  "   and REVENDA = " + pRevenda.ToString();

            DataSet ds = Utils.Conexao.GetInstance().GetData(sql, null);

            OficinaParametroServicoModels oficinaParametroModels = new OficinaParametroServicoModels();
            // With no matching row, the model is returned with its default property values instead
            // of null, so callers get an object either way.
            if(ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // These columns are read from the first row returned by the SELECT above.
                oficinaParametroModels.Empresa = ds.Tables[0].Rows[0]["EMPRESA"].ToString().ToInt();
                oficinaParametroModels.Revenda = ds.Tables[0].Rows[0]["REVENDA"].ToString().ToInt();
                oficinaParametroModels.TipoOS = ds.Tables[0].Rows[0]["TIPO_OS"].ToString().ToInt();
                oficinaParametroModels.ServicoInterno = ds.Tables[0].Rows[0]["SERVICO_INTERNO"].ToString();
                oficinaParametroModels.HoraEmissao = ds.Tables[0].Rows[0]["HORA_EMISSAO"].ToString();
                oficinaParametroModels.GravaNroRomaneio = ds.Tables[0].Rows[0]["GRAVA_NRO_ROMANEIO"].ToString();
                oficinaParametroModels.ImprimeCupom = ds.Tables[0].Rows[0]["IMPRIME_CUPOM"].ToString();
                oficinaParametroModels.PoliticaPadrao = ds.Tables[0].Rows[0]["POLITICA_PADRAO"].ToString().ToInt();
            }
            return oficinaParametroModels;
        }
    }
}
