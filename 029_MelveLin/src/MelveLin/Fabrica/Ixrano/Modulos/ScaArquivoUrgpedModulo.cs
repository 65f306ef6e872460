using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Builds the order segments of the parts-order file: one query per segment kind, all filtered
    /// by the same company, dealership and order list, then grouped per order in MontaNota.
    /// </summary>
    public class ScaArquivoUrgpedModulo : BaseModulo
    {
        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRaa de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRaaModel> ObterListaSegmentoRaa(ScaArquivoUrgpedRequest filtro, IDbTransaction transaction = null)
        {
            // Caracteristica maps the order type letter B, P, U, E to 1 to 4; any other letter
            // yields NULL. The dealer number comes from SCA_PARAMETRO, so an order whose company
            // and dealership have no parameter row is dropped here and so gets no record at all
            // from MontaNota.
            string sql = @" SELECT PP.PEDIDO Pedido, 
							 	   SP.NUMERO_DN Concessionaria,
						 		   CASE PP.TIPO_PEDIDO_IXRANO 
								   WHEN 'B' THEN 1
								   WHEN 'P' THEN 2
								   WHEN 'U' THEN 3
								   WHEN 'E' THEN 4
								END Caracteristica
						  FROM PEC_PEDIDO PP
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = PP.EMPRESA
								  					  AND SP.REVENDA = PP.REVENDA)
						  WHERE PP.EMPRESA = :Empresa
						    AND PP.REVENDA = :Revenda
						    AND PP.PEDIDO IN :Pedidos";

            // Pedidos is bound as a list for the IN clause; an empty list produces no rows.
            List<ScaSegmentoRaaModel> retorno = DbContext.ObterLista<ScaSegmentoRaaModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.Pedidos}, transaction);
            return retorno;
        }

        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRab de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRabModel> ObterListaSegmentoRab(ScaArquivoUrgpedRequest filtro, IDbTransaction transaction = null)
        {
            // Transport data for the same orders; one row per order, matched later by Pedido.
            string sql = @" SELECT PP.PEDIDO,
								 PP.VIA_TRANSPORTE ViaTransporte, 
								 PP.TRANSPORTADORA_ZENTEMEX Transportadora
						  FROM PEC_PEDIDO PP
						  WHERE PP.EMPRESA = :Empresa
							AND PP.REVENDA = :Revenda 
							AND PP.PEDIDO IN :Pedidos";

            List<ScaSegmentoRabModel> retorno = DbContext.ObterLista<ScaSegmentoRabModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.Pedidos }, transaction);
            return retorno;
        }

        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRac de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRacModel> ObterListaSegmentoRac(ScaArquivoUrgpedRequest filtro, IDbTransaction transaction = null)
        {
            // Service order, chassis and note fields per order; the note segment is taken from
            // PEC_PEDIDO alone, with no join, so every requested order appears here.
            string sql = @" SELECT PP.PEDIDO,
								 PP.NUMERO_OS OrdemServico, 
								 PP.CHASSI_ZENTEMEX ChassiMotor,
								 PP.SCA_OBSERVACAO Observacao
						  FROM PEC_PEDIDO PP
						  WHERE PP.EMPRESA = :Empresa
						    AND PP.REVENDA = :Revenda  
						    AND PP.PEDIDO IN :Pedidos";

            List<ScaSegmentoRacModel> retorno = DbContext.ObterLista<ScaSegmentoRacModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.Pedidos }, transaction);
            return retorno;
        }

        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRad de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRadModel> ObterListaSegmentoRad(ScaArquivoUrgpedRequest filtro, IDbTransaction transaction = null)
        {
            // One row per order item. Pendencia is 'S' whenever the requested quantity is above
            // zero. TotalItens counts the items of the row's own order; for orders with 3
            // and 2 items their rows show 3 and 2.
            string sql = @" SELECT PP.PEDIDO,
								 PIE.ITEM_ESTOQUE_PUB Item, 
								 PIP.QTDE_PEDIDA QtdSolicitada,
								 CASE 
									WHEN PIP.QTDE_PEDIDA > 0 THEN 'S'
								    ELSE 'N'
								 END Pendencia,
								 (SELECT COUNT(*)
								  FROM PEC_ITEM_PEDIDO PIP2 
								  INNER JOIN PEC_ITEM_ESTOQUE PIE2 ON (PIE2.EMPRESA = PIP2.EMPRESA
																	   AND PIE2.ITEM_ESTOQUE = PIP2.ITEM_ESTOQUE)
								  WHERE PIP2.EMPRESA = PP.EMPRESA	
									AND PIP2.REVENDA = PP.REVENDA
									AND PIP2.PEDIDO = PP.PEDIDO) TotalItens
						  FROM PEC_PEDIDO PP
						  INNER JOIN PEC_ITEM_PEDIDO PIP ON (PIP.EMPRESA = PP.EMPRESA	
													     AND PIP.REVENDA = PP.REVENDA
													     AND PIP.PEDIDO = PP.PEDIDO)
						  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIP.EMPRESA
														  AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE)
						  WHERE PP.EMPRESA = :Empresa
						    AND PP.REVENDA = :Revenda  
						    AND PP.PEDIDO IN :Pedidos";

            List<ScaSegmentoRadModel> retorno = DbContext.ObterLista<ScaSegmentoRadModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.Pedidos }, transaction);
            return retorno;
        }

        /// <summary>
        /// Assembles one record per header row: header, transport, notes and the list of items of
        /// that order.
        /// </summary>
        public List<ScaSegmentoRaModel> MontaNota(ScaArquivoUrgpedRequest filtro, IDbTransaction transaction = null)
        {
            // All four queries share the given transaction, so they read the same data when one is
            // passed.
            List<ScaSegmentoRaaModel> listaRaa = ObterListaSegmentoRaa(filtro, transaction);
            List<ScaSegmentoRabModel> listaRab = ObterListaSegmentoRab(filtro, transaction);
            List<ScaSegmentoRacModel> listaRac = ObterListaSegmentoRac(filtro, transaction);
            List<ScaSegmentoRadModel> listaRad = ObterListaSegmentoRad(filtro, transaction);

            List<ScaSegmentoRaModel> retorno = new List<ScaSegmentoRaModel>();

            // The header list drives the result: orders missing from the header query never
            // appear, even if they have transport, notes or items.
            foreach (ScaSegmentoRaaModel itemRaa in listaRaa)
            {
                ScaSegmentoRaModel obj = new ScaSegmentoRaModel();
                obj.SegmentoRaa = itemRaa;
                // Find returns null when no transport row matches, so SegmentoRab and SegmentoRac
                // can be null; SegmentoRad is an empty list at worst.
                obj.SegmentoRab = listaRab.Find(x => x.Pedido == itemRaa.Pedido);
                obj.SegmentoRac = listaRac.Find(x => x.Pedido == itemRaa.Pedido);
                obj.SegmentoRad = listaRad.FindAll(x => x.Pedido == itemRaa.Pedido);
                retorno.Add(obj);
            }

            return retorno;
        }
    }
}
