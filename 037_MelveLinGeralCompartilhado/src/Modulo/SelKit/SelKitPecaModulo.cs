/*
 * Loads the parts of one kit with their stock description, public price and brand name, and can
 * reprice them through the workshop pricing interface. ObterSelKitPecas chooses between a
 * revision-contract query and the kit's own query based on ContratoDeRevisao, then runs it with
 * the request as parameters. When asked and given oficina, it then calls BuscaPrecoPeca for each
 * part, with the service type converted by ObterTipoServicoOficina.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit
{
    public class SelKitPecaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null; SelKitDadosModulo creates this module this
        /// way.
        /// </summary>
        public SelKitPecaModulo() : this(null)
        {
        }

        public SelKitPecaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Transaction is handed to the query only; the pricing calls do not receive it. Rows come
        /// back in database order, since neither query sorts.
        /// </summary>
        public List<SelKitPecaResult> ObterSelKitPecas(SelKitPecaRequest Request, System.Data.Common.DbTransaction Transaction = null, IFuncoesGeraisOficinaApplicationModulo oficina = null, bool atualizarPreco = true)
        {
            // Writes into the caller's request so that :EmpresaKit is bound. Parts are read from
            // EmpresaKit, while the contract filter and the pricing use Empresa.
            Request.EmpresaKit = Request.EmpresaKit ?? Request.Empresa;

            string sql;

            // A null ContratoDeRevisao counts as false and selects the kit's own quantities and
            // prices.
            if (Request.ContratoDeRevisao.GetValueOrDefault(false))
            {
                // Every kit part is kept by the outer join. Its QUANTIDADE and ValUnitario come
                // from the matching 'AB' line of a 'FA' contract for the request's chassis and
                // client, and are null when no contract line matches the kit and item. In both
                // queries, the inner joins drop parts whose stock item or brand row is missing.
                sql = @" select KP.KIT,
                                KP.ITEM_ESTOQUE ItemEstoque,
                                CONTRATO.QUANTIDADE,
                                CONTRATO.VAL_UNITARIO ValUnitario,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                PIE.MARCA Marca,
                                GM.NOME_MARCA NomeMarca
                          from PEC_PECAS_KIT KP
                          left outer join (select OCRP.KIT,
                                                  OCRP.ITEM_ESTOQUE,
                                                  OCRP.QUANTIDADE,
                                                  OCRP.VAL_UNITARIO
                                             from OFI_CONTRATO_REVISAO OCR
                                            inner join OFI_CONTRATO_REVISAO_PECA OCRP on OCRP.EMPRESA = OCR.EMPRESA
                                                                                     and OCRP.REVENDA = OCR.REVENDA
                                                                                     and OCRP.CONTRATO = OCR.CONTRATO
                                                                                     and OCRP.STATUS = 'AB'
                                            where OCR.EMPRESA = :Empresa
                                              and OCR.REVENDA = :Revenda
                                              and OCR.CHASSI  = :Chassi
                                              and OCR.CLIENTE = :Cliente
                                              and OCR.STATUS = 'FA'
                                          ) CONTRATO on CONTRATO.KIT = KP.KIT and CONTRATO.ITEM_ESTOQUE = KP.ITEM_ESTOQUE
                         inner join (select EMPRESA,
                                            ITEM_ESTOQUE,
                                            DES_ITEM_ESTOQUE,
                                            ITEM_ESTOQUE_PUB,
                                            PRECO_PUBLICO_ATUAL,
                                            MARCA
                                       from PEC_ITEM_ESTOQUE
                                    ) PIE on (PIE.EMPRESA = KP.EMPRESA and PIE.ITEM_ESTOQUE = KP.ITEM_ESTOQUE)
                         inner join (select MARCA, 
                                            NOME_MARCA 
                                       from GER_MARCA
                                    ) GM on (PIE.MARCA = GM.MARCA)
                         where KP.EMPRESA = :EmpresaKit
                           and KP.KIT     = :Kit ";
            }
            else
            {
                // Quantity and unit price are the values stored on the kit's part rows.
                sql = @" select KP.KIT,
                                KP.ITEM_ESTOQUE ItemEstoque,
                                KP.QUANTIDADE,
                                KP.VAL_UNITARIO ValUnitario,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                PIE.MARCA Marca,
                                GM.NOME_MARCA NomeMarca
                          from PEC_PECAS_KIT KP
                         inner join (select EMPRESA,
                                            ITEM_ESTOQUE,
                                            DES_ITEM_ESTOQUE,
                                            ITEM_ESTOQUE_PUB,
                                            PRECO_PUBLICO_ATUAL,
                                            MARCA
                                       from PEC_ITEM_ESTOQUE
                                    ) PIE on (PIE.EMPRESA = KP.EMPRESA and PIE.ITEM_ESTOQUE = KP.ITEM_ESTOQUE)
                         inner join (select MARCA, 
                                            NOME_MARCA 
                                      from GER_MARCA
                                    ) GM on (PIE.MARCA = GM.MARCA)
                         where KP.EMPRESA = :EmpresaKit
                           and KP.KIT     = :Kit ";

            }

            // The request's own properties feed :EmpresaKit and :Kit, and for the contract query
            // also :Empresa, :Revenda, :Chassi and :Cliente.
            var result = DbContext.ObterLista<SelKitPecaResult>(sql, Request, Transaction);

            // When refreshing, every part's stored or contract price is overwritten, including
            // contract prices; the refresh is skipped when oficina is null.
            if (atualizarPreco && oficina != null)
            {
                result.ForEach(item =>
                    {
                        // Each part is priced for Request.Empresa and Revenda, with both the
                        // converted service type and the raw TipoServicoOS; the empty string and
                        // the two null models are passed as given.
                        item.ValUnitario = oficina.BuscaPrecoPeca(
                                                        Request.Empresa,
                                                        Request.Revenda,
                                                        item.ItemEstoque,
                                                        ObterTipoServicoOficina(Request.TipoServicoOS),
                                                        "",
                                                        (PrecoPecaModel)null,
                                                        (PecParametroPrecoMarkupModel)null,
                                                        Request.TipoServicoOS);
                    });
            }

            return result;
        }

        /// <summary>
        /// Maps the one-letter service type to the enum case-insensitively; null and unknown codes
        /// both fall back to Externa.
        /// </summary>
        private TipoServicoOficinaEnum ObterTipoServicoOficina(string tipoServico)
        {
            // Example: "g" is upper-cased to "G" and yields Garantia.
            switch ((tipoServico ?? "E").ToUpper())
            {
                case "E":
                    return TipoServicoOficinaEnum.Externa;
                case "R":
                    return TipoServicoOficinaEnum.Revisao;
                case "G":
                    return TipoServicoOficinaEnum.Garantia;
                case "I":
                    return TipoServicoOficinaEnum.Interna;
                default:
                    return TipoServicoOficinaEnum.Externa;
            }
        }
    }
}
