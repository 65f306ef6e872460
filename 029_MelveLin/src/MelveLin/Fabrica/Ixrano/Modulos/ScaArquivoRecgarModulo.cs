/*
 * Queries service orders for one Empresa/Revenda and a document date window, and groups the
 * results per service order. MontaDados drives the flow. It runs the Rck header query first and
 * throws a BeltaroException when that returns nothing. Otherwise it runs the Rcm, Rcn and Rcl
 * queries once for the whole window and matches their rows to each header in memory. Every query
 * gets the same filter and the same optional transaction, so a caller can run all of them inside
 * one database transaction.
 */
using System.Collections.Generic;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.SisLog;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoRecgarModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Returns one row per distinct combination of header columns. The join to OFI_PECA_OS
        /// produces one row per part on the order, so one order can still yield several headers
        /// when, for example, its parts differ in pie.CATEGORIA.
        /// </summary>
        public List<ScaSegmentoRckModel> ObterListaSegmentoRck(ScaArquivoRecgarRequest filtro, IDbTransaction transaction = null)
        {
            // Stays empty unless transaction types are given. TipoTransacaoGarantia must not be
            // null, because Length is read directly.
            string sqlAd = "";

            // An empty array leaves the clause out, so every transaction type matches instead of
            // none.
            if (filtro.TipoTransacaoGarantia.Length > 0)
                sqlAd = " and fmc.TIPO_TRANSACAO in :TipoTransacaoGarantia ";

            // Both expressions take the first four characters of NRO_RR: Oracle's substr treats
            // start 0 as 1, and SQL Server uses LEFT. For example, NRO_RR '1234567' gives '1234'.
            string instrYear = "substr(sdg.NRO_RR, 0, 4)";
            if (DbContext.IsSqlServer())
                instrYear = "LEFT(sdg.NRO_RR, 4)";

            // The SCA_DADOS_GARANTIA join picks the row with RECONSIDERACAO 'S' when any exists
            // for the order, and the 'N' row otherwise, so an order contributes one guarantee
            // record rather than both. IdentKmHs is 'K' only when KILOMETRAGEM is non-null and
            // non-zero. BETWEEN includes both DtaInicial and DtaFinal.
            string sql = $@"SELECT DISTINCT sp.NUMERO_DN 'CodigoConc',
								sdg.NRO_RR 'Reclamacao',
								{instrYear} 'Ano',
								sdg.NRO_OS 'OServ',
								sng.COD_CARACTERIZACAO 'TpNatureza',
								ofs.SCA_TIPO_PRODUTO 'TipoProduto',
								oa.CHASSI 'Chassi',
								sdgr2.MOTOR  'Motor',
								pie.CATEGORIA 'Natureza',
								sdgr2.EXPORTACAO 'VeicExp',
								oos.DTA_ENCERRAMENTO 'DtaReparo',
								oa.KILOMETRAGEM 'KmHs',
								case when (COALESCE (oa.KILOMETRAGEM, 0) <> 0)
										then 'K'
										else ''
								end 'IdentKmHs',
								sdgr2.DTA_REPARO_ANT 'DtaReparoAnt',
								sdgr2.KM_REPARO_ANT 'LmHsAnt',
								sdgr2.DTA_INSP_ENTREGA 'DtaEntrega',
								sdgr.TESTE_CAMPO 'TesteC',
								sdgr.CAMPANHA 'Campanha',
								sdgr.NRO_SERIE_CONJUNTO 'NumConj',
								'' 'Tipo',
								sdgr2.ID_GRUPO_DEFEITO 'Grupo',
								sdgr2.PECA_CAUSADORA 'PecaCaus',
								sdgr2.ID_FALHA 'Falha',
								sdgr2.KM_PICKUP 'PickUp',
								sdgr2.KM_GUINCHO 'Guincho',
								sdg.RECONSIDERACAO 'Reconsideracao',
								fc.NOME 'Nome',
								cc.DDD_1 'Ddd',
								cc.TELEFONE_1 'Telefone',
								'' 'Codplus24',
								'' 'MotivoRr',
								sdgr2.AUTORIZA_GOODWILL 'Goodwill',
                                sp.Empresa,
								sp.Revenda
							FROM SCA_PARAMETRO sp
						   INNER JOIN OFI_ATENDIMENTO oa on (oa.EMPRESA = sp.EMPRESA
   																and oa.REVENDA = sp.REVENDA)
						   INNER JOIN OFI_ORDEM_SERVICO oos on (oos.CONTATO = oa.CONTATO
   																   and oos.EMPRESA = oa.EMPRESA
   																   and oos.REVENDA = oa.REVENDA)
						   LEFT OUTER JOIN OFI_PECA_OS opo on (opo.EMPRESA = oos.EMPRESA
   																	 and opo.REVENDA = oos.REVENDA
   																	 and opo.NRO_OS = oos.NRO_OS )
						   LEFT OUTER JOIN SCA_DADOS_GARANTIA sdg on (sdg.EMPRESA = oos.EMPRESA
   																		  and sdg.REVENDA = oos.REVENDA 
   																		  and sdg.NRO_OS = oos.NRO_OS
																		  and sdg.RECONSIDERACAO = (CASE WHEN (SELECT count(1)
   																										       FROM SCA_DADOS_GARANTIA sdg2
   																										      WHERE sdg2.EMPRESA = sdg.EMPRESA
   																												and sdg2.REVENDA = sdg.REVENDA 
   																												and sdg2.NRO_OS = sdg.NRO_OS
   																												and sdg2.RECONSIDERACAO = 'S') > 0 THEN 'S' ELSE 'N' END))
						   LEFT OUTER JOIN SCA_DADOS_GARANTIA_RECLAMACAO sdgr on (sdgr.ID_GARANTIA = sdg.ID_GARANTIA)
						   LEFT OUTER JOIN SCA_DADOS_GARANTIA_RECLAMACAO2 sdgr2 on (sdgr2.ID_GARANTIA = sdg.ID_GARANTIA)
						   LEFT OUTER JOIN SCA_NATUREZA_GARANTIA sng on (sng.ID_NATUREZA_GARANTIA = sdgr.ID_NATUREZA_GARANTIA)
						   INNER JOIN OFI_FICHA_SEGUIMENTO ofs on (ofs.CHASSI = oa.CHASSI)
						   LEFT OUTER JOIN PEC_ITEM_ESTOQUE pie on (pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
							    								  and pie.EMPRESA = oa.EMPRESA)
						   INNER JOIN CAC_CONTATO cc on (cc.EMPRESA = oos.EMPRESA
   															and cc.REVENDA = oos.REVENDA
   															and cc.CONTATO = oos.CONTATO)
						   INNER JOIN FAT_CLIENTE fc on (fc.CLIENTE = cc.CLIENTE)
						   INNER JOIN FAT_MOVIMENTO_CAPA fmc on (fmc.EMPRESA = sp.EMPRESA
															and fmc.REVENDA = sp.REVENDA 
															and fmc.CONTATO = oa.CONTATO)
						   WHERE sp.EMPRESA = :Empresa
							 and sp.REVENDA = :Revenda
							 {sqlAd}
							 and fmc.DTA_DOCUMENTO BETWEEN :DtaInicial and :DtaFinal";

            // The anonymous object's property names must match the :Name bind parameters.
            // TipoTransacaoGarantia is passed even when the IN clause was omitted.
            return DbContext.ObterLista<ScaSegmentoRckModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.TipoTransacaoGarantia, filtro.DtaInicial, filtro.DtaFinal }, transaction);
        }

        /// <summary>
        /// Lists labour lines (OFI_SERVICO_OS joined to its service and labour code) for every
        /// order whose contact has a billing movement in the window. The lines are not limited to
        /// orders returned by the Rck query.
        /// </summary>
        public List<ScaSegmentoRclModel> ObterListaSegmentoRcl(ScaArquivoRecgarRequest filtro, IDbTransaction transaction = null)
        {
            // EXISTS filters by the billing movement without multiplying rows: a contact with
            // three movements in the window still yields each labour line once.
            var sql = @"SELECT om.DES_RESUMIDA 'Descricao',
								oso.QUANTIDADE 'Tempo',
								om.MAODEOBRA 'Codigo',
								oso.NRO_LANCAMENTO 'ItemSeq',
								oso.NRO_OS 'NroOs',
								oso.EMPRESA 'Empresa',
								oso.REVENDA 'Revenda'
						   FROM OFI_SERVICO_OS oso
						   INNER JOIN OFI_SERVICO os on (os.EMPRESA = oso.EMPRESA
  															    and os.SERVICO = oso.SERVICO)
						   INNER JOIN OFI_MAODEOBRA om on (om.EMPRESA = os.EMPRESA
															  and om.MAODEOBRA = os.MAODEOBRA)
						  WHERE oso.EMPRESA = :Empresa
							AND oso.REVENDA = :Revenda
							and EXISTS (SELECT 1 FROM FAT_MOVIMENTO_CAPA fmc WHERE fmc.EMPRESA = oso.EMPRESA
															and fmc.REVENDA = oso.REVENDA 
															and fmc.CONTATO = oso.CONTATO
															and fmc.DTA_DOCUMENTO BETWEEN :DtaInicial and :DtaFinal)";

            return DbContext.ObterLista<ScaSegmentoRclModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.DtaInicial, filtro.DtaFinal }, transaction);
        }

        /// <summary>
        /// Runs no query. It returns a list holding one model whose Descricao, Valor, TipoCusto and
        /// ItemSeq are all empty strings.
        /// </summary>
        public List<ScaSegmentoRcmModel> ObterListaSegmentoRcm(ScaArquivoRecgarRequest filtro, IDbTransaction transaction = null)
        {
            var data = CNPUtils.DataPSql(filtro.DtaInicial.GetValueOrDefault(), ConexaoDat.BancoDados) + " and " + CNPUtils.DataPSql(filtro.DtaFinal.GetValueOrDefault(), ConexaoDat.BancoDados);

            List<ScaSegmentoRcmModel> retorno = new List<ScaSegmentoRcmModel>() { new ScaSegmentoRcmModel 
            {
                Descricao="",
                Valor="",
                TipoCusto="",
                ItemSeq=""
            }
            };

            return retorno;
        }

        /// <summary>
        /// Lists parts per order line, totalled by published item code, for orders whose contact
        /// has a billing movement in the window.
        /// </summary>
        public List<ScaSegmentoRcnModel> ObterListaSegmentoRcn(ScaArquivoRecgarRequest filtro, IDbTransaction transaction = null)
        {
            var sql = @" SELECT pie.ITEM_ESTOQUE_PUB 'Peca',
								 SUM(opo.QUANTIDADE) 'Qtd',
								 opo.NRO_LANCAMENTO 'ItemSeq',
								 opo.NRO_OS 'NroOs',
								 oos.EMPRESA 'Empresa',
								 oos.REVENDA 'Revenda'
							FROM OFI_ORDEM_SERVICO oos
						   INNER JOIN OFI_PECA_OS opo on (opo.EMPRESA = oos.EMPRESA
									 and opo.REVENDA = oos.REVENDA
									 and opo.NRO_OS = oos.NRO_OS) 
						   INNER JOIN PEC_ITEM_ESTOQUE pie on (pie.EMPRESA = oos.EMPRESA
								  and pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE)
						   where oos.EMPRESA = :Empresa
							 and oos.REVENDA = :Revenda
							 and EXISTS (SELECT 1 FROM FAT_MOVIMENTO_CAPA fmc WHERE fmc.EMPRESA = oos.EMPRESA
															and fmc.REVENDA = oos.REVENDA 
															and fmc.CONTATO = oos.CONTATO
															and fmc.DTA_DOCUMENTO BETWEEN :DtaInicial AND :DtaFinal)
						   group by pie.ITEM_ESTOQUE_PUB,
									opo.NRO_LANCAMENTO,
									opo.NRO_OS,
									oos.EMPRESA,
									oos.REVENDA";

            return DbContext.ObterLista<ScaSegmentoRcnModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.DtaInicial, filtro.DtaFinal }, transaction);
        }

        /// <summary>
        /// Produces one ScaSegmentoRcModel per Rck row, in the order the Rck query returned them.
        /// </summary>
        public List<ScaSegmentoRcModel> MontaDados(ScaArquivoRecgarRequest filtro, IDbTransaction transaction = null)
        {
            var retorno = new List<ScaSegmentoRcModel>();
            // The header query runs first, so an empty result throws before the other three
            // queries run.
            var segmentosRck = ObterListaSegmentoRck(filtro, transaction);
            if (segmentosRck.Count > 0)
            {
                // The detail lists are loaded once for the whole window and then filtered in
                // memory. This avoids one query per order.
                var segmentosRcm = ObterListaSegmentoRcm(filtro, transaction);
                var segmentosRcn = ObterListaSegmentoRcn(filtro, transaction);
                var segmentosRcl = ObterListaSegmentoRcl(filtro, transaction);

                foreach (var itemRck in segmentosRck)
                {
                    var item = new ScaSegmentoRcModel();
                    item.SegmentoRck = itemRck;
                    // Every item refers to the same Rcm list instance, so changing it through one
                    // item changes it for all of them.
                    item.SegmentoRcm = segmentosRcm;
                    // Rows are matched on order number, Empresa and Revenda together. FindAll
                    // returns a new list, which is empty when nothing matches, so headers sharing
                    // an order get equal but separate lists.
                    item.SegmentoRcn = segmentosRcn.FindAll(x => x.NroOs == itemRck.OServ &&
                                                                 x.Empresa == itemRck.Empresa &&
                                                                 x.Revenda == itemRck.Revenda);
                    item.SegmentoRcl = segmentosRcl.FindAll(x => x.NroOs == itemRck.OServ &&
                                                                 x.Empresa == itemRck.Empresa &&
                                                                 x.Revenda == itemRck.Revenda);
                    retorno.Add(item);
                }
            }
            else
            {
                // An empty Rck result is reported as an error rather than returned as an empty
                // list, so callers never receive an empty result from this method.
                throw new BeltaroException("Nenhum registro encontrado para o filtro informado.");
            }
            

            return retorno;
        }
    }
}
