/*
 * Assembles kit data for workshop service requests: the parts, services and extra fields of one
 * kit, and the list of kits attached to a request with a computed price. ObterSelKitDados sends
 * one request to the three child modules held in fields. ObterKits (paginated) and
 * ObterManutencaoAtendimentoKit (plain list) both build their SQL through
 * ObterQueryManutencaoAtendimentoKit. Both then pass the rows to CalcularPrecoKit, which calls
 * ObterSelKitDados once per kit and overwrites PrecoKit with the summed part and service totals.
 * ObterManutencaoAtendimentoKitDados reuses ObterSelKitDados without price refresh and copies the
 * rows into the maintenance DTOs.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit
{
    public class SelKitDadosModulo : BaseModulo
    {
        /// <summary>
        /// The child modules are created with the instance and reused by every ObterSelKitDados
        /// call on it. SelKitPecaModulo is built through its parameterless constructor, which
        /// chains a null context to its base.
        /// </summary>
        private readonly SelKitPecaModulo selKitPecaModulo = new();
        private readonly SelKitServicoModulo selKitServicoModulo = new();
        private readonly SelKitInfAdicionalModulo selKitInfAdicionalModulo = new();

        /// <summary>
        /// Builds the three kit sections from one request. With atualizarPreco true and oficina
        /// non-null, each part's ValUnitario is replaced through oficina.
        /// </summary>
        public SelKitDadosResult ObterSelKitDados(SelKitDadosRequest Request, IFuncoesGeraisOficinaApplicationModulo oficina, bool atualizarPreco = true, bool featureFlagSelKitInfAdicional = true)
        {
            // Only the parts section receives oficina and atualizarPreco, and it gets no Contato.
            // The services section gets Contato but has no price refresh. InfAdicionais is null,
            // not an empty list, when featureFlagSelKitInfAdicional is false, so readers of the
            // result must check it. The child modules fill EmpresaKit from Empresa when it is
            // null.
            SelKitDadosResult result = new SelKitDadosResult
            {
                Pecas = selKitPecaModulo.ObterSelKitPecas(new SelKitPecaRequest
                {
                    Empresa = Request.Empresa,
                    Revenda = Request.Revenda,
                    Usuario = Request.Usuario,
                    Kit = Request.Kit,
                    EmpresaKit = Request.EmpresaKit,
                    ContratoDeRevisao = Request.ContratoDeRevisao,
                    Chassi = Request.Chassi,
                    Cliente = Request.Cliente,
                    TipoServicoOS = Request.TipoServicoOS
                }, null, oficina, atualizarPreco),
                Servicos = selKitServicoModulo.ObterSelKitServicos(new SelKitServicoRequest
                {
                    Empresa = Request.Empresa,
                    Revenda = Request.Revenda,
                    Usuario = Request.Usuario,
                    Kit = Request.Kit,
                    EmpresaKit = Request.EmpresaKit,
                    ContratoDeRevisao = Request.ContratoDeRevisao,
                    Chassi = Request.Chassi,
                    Cliente = Request.Cliente,
                    Contato = Request.Contato,
                    TipoServicoOS = Request.TipoServicoOS
                }, null),
                InfAdicionais = !featureFlagSelKitInfAdicional ? null : selKitInfAdicionalModulo.ObterSelKitInfAdicionais(new SelKitInfAdicionalRequest

                {
                    Empresa = Request.Empresa,
                    Revenda = Request.Revenda,
                    Usuario = Request.Usuario,
                    Kit = Request.Kit,
                    EmpresaKit = Request.EmpresaKit
                })
            };
            
            return result;
        }

        /// <summary>
        /// Only Empresa, Revenda, Kit, Contato and TipoServicoOS are forwarded, and EmpresaKit then
        /// falls back to Empresa in the child modules. ContratoDeRevisao is not set here, so unless
        /// the request type gives it a default, parts come from the kit's own rows. Because
        /// atualizarPreco is false, oficina is never used for parts and each ValUnitario is the
        /// stored price.
        /// </summary>
        public ManutencaoAtendimentoKitDados ObterManutencaoAtendimentoKitDados(SelKitManutencaoAtendimentoKitDadosRequest request, IFuncoesGeraisOficinaApplicationModulo oficina = null)
        {
            var Result = new ManutencaoAtendimentoKitDados();
           
            var selKitDados = this.ObterSelKitDados(new SelKitDadosRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Kit = request.Kit,
                Contato = request.Contato,
                TipoServicoOS = request.TipoServicoOS
            }, oficina, false);

            // Each part row is copied into a new maintenance part, keeping the stored ValUnitario
            // and PrecoPublicoAtual side by side, in the order the parts query returned them.
            Result.Pecas = new List<ManutencaoAtendimentoKitPeca>();
            selKitDados.Pecas.ForEach(item => 
                Result.Pecas.Add(new ManutencaoAtendimentoKitPeca()
                {
                    Kit = item.Kit,
                    ItemEstoque = item.ItemEstoque,
                    ItemEstoquePub = item.ItemEstoquePub,
                    Marca = item.Marca,
                    NomeMarca = item.NomeMarca,
                    DesItemEstoque = item.DesItemEstoque,
                    Quantidade = item.Quantidade,
                    PrecoPublicoAtual = item.PrecoPublicoAtual,
                    ValUnitario = item.ValUnitario
                }));

            // Services are copied the same way; their ValUnitario is whatever SelKitServicoModulo
            // returned, since no refresh applies to services.
            Result.Servicos = new List<ManutencaoAtendimentoKitServico>();
            selKitDados.Servicos.ForEach(item =>
                Result.Servicos.Add(new ManutencaoAtendimentoKitServico()
                {
                    Kit = item.Kit,
                    Servico = item.Servico,
                    MaoDeObra = item.MaoDeObra,
                    ModeloServico = item.ModeloServico,
                    UnidadeTempo = item.UnidadeTempo,
                    DesResumida = item.DesResumida,
                    ValUnitario = item.ValUnitario
                }));

            return Result;
        }

        /// <summary>
        /// Runs the paginated kit query for the service request identified in DadosAdicionais, then
        /// reprices the returned rows.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoKit> ObterKits(IFuncoesGeraisOficinaApplicationModulo oficina, SQLPaginacaoRequest<ManutencaoAtendimentoKitFiltro, DadosGeraisManutencaoAtendimentoKit> request)
        {
            // Any ordering sent by the caller is replaced, so rows always come with the highest
            // kit number first, e.g. kits 12, 9, 3. PKI is the PEC_KIT alias in the generated
            // query.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "PKI.KIT", Ordem = "DESC" };

            // CodigoOrigem must be one of the accepted codes or the query builder throws before
            // anything runs. A positive DadosAdicionais.Kit narrows the query to that kit.
            SQLPaginacaoResultado<ManutencaoAtendimentoKit> result = new SQLPaginacao()
                .SQLPaginationExecute<ManutencaoAtendimentoKitFiltro, DadosGeraisManutencaoAtendimentoKit, ManutencaoAtendimentoKit>
                (request, ObterQueryManutencaoAtendimentoKit(request.DadosAdicionais.CodigoOrigem,request.DadosAdicionais.Kit), true);

            // When pagination returns nothing, the result is passed back unchanged and no pricing
            // is done.
            if (result is not null && result.Registros is not null)
            {
                // Each row costs one kit load and, per part, one price lookup through oficina.
                result.Registros = CalcularPrecoKit(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda, request.DadosAdicionais.Contato, request.DadosAdicionais.TipoServicoOS, oficina, result.Registros);
            }

            return result;
        }

        /// <summary>
        /// Non-paginated variant of ObterKits that binds empresa, revenda, contato and
        /// nroSolicitacao directly, optionally inside the caller's transaction. The kit pricing
        /// that follows does not receive that transaction.
        /// </summary>
        public List<ManutencaoAtendimentoKit> ObterManutencaoAtendimentoKit(int empresa,
                                                                            int revenda,
                                                                            long contato,
                                                                            int nroSolicitacao,
                                                                            int codigoOrigem,
                                                                            int? kit = null,
                                                                            string tipoServicoOS = "",
                                                                            IFuncoesGeraisOficinaApplicationModulo oficina = null,
                                                                            System.Data.Common.DbTransaction transaction = null)
        {
            
            // The SQL text depends only on codigoOrigem and kit; the other arguments are bound
            // below.
            string sql = this.ObterQueryManutencaoAtendimentoKit(codigoOrigem, kit);

            // The anonymous object's property names match the :Empresa, :Revenda, :Contato and
            // :NroSolicitacao placeholders. kit is not a parameter because the builder writes it
            // into the SQL text.
            var result = base.DbContext.ObterLista<ManutencaoAtendimentoKit>(
                                                                         sql,
                                                                         new
                                                                         {
                                                                             Empresa = empresa,
                                                                             Revenda = revenda,
                                                                             Contato = contato,
                                                                             NroSolicitacao = nroSolicitacao
                                                                         }, transaction);
            // oficina defaults to null, and then the parts keep their stored prices.
            result = this.CalcularPrecoKit(empresa, revenda, contato, tipoServicoOS, oficina, result);
            return result;
        }

        /// <summary>
        /// Overwrites PrecoKit on each row in place and returns the same list. Each kit is reloaded
        /// through ObterSelKitDados with default flags, so its extra fields are also queried and,
        /// when oficina is set, every part is repriced. contato is narrowed to int for the request.
        /// Example: parts with ValorTotal 30 and 90 plus a service with ValorTotal 150 give
        /// PrecoKit 270, replacing the value the SQL computed.
        /// </summary>
        private List<ManutencaoAtendimentoKit> CalcularPrecoKit(int empresa, int revenda, long contato, string tipoServicoOS, IFuncoesGeraisOficinaApplicationModulo oficina, List<ManutencaoAtendimentoKit> kits)
        {
            // A separate module instance, with its own child modules, serves every kit in the
            // loop.
            var selKitDadosModulo = new SelKitDadosModulo();
            // An empty list runs no queries and comes back empty.
            kits.ForEach(item =>
            {
                var selKitDados = selKitDadosModulo.ObterSelKitDados(new SelKitDadosRequest()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Kit = item.Kit,
                    Contato = (int)contato,
                    TipoServicoOS = tipoServicoOS
                }, oficina);

                // A kit with no parts and no services gets 0, since both sums are over empty
                // sequences.
                item.PrecoKit = selKitDados.Pecas.Sum(c => c.ValorTotal) + selKitDados.Servicos.Sum(c => c.ValorTotal);
            });

            return kits;
        }
        /// <summary>
        /// Builds the kit query for the supported origin codes; any other code throws
        /// BeltaroParametrosRequestInvalidos.
        /// </summary>
        private string ObterQueryManutencaoAtendimentoKit(int codigoOrigem, int? kit = null)
        {
            // The grouped query yields one row per kit even when both requested parts and
            // requested services point at it. A positive kit restricts it to that kit, otherwise
            // any kit above 0 is returned. PrecoSub is the stored parts plus services price less
            // the PER_MONTADORA_MO and PER_REDE_MO percentages of the services price, or the plain
            // sum when that expression is null.
            string sql = "";
            // Six origin codes share one query; the codes are not otherwise interpreted here.
            if (codigoOrigem == 16 || codigoOrigem == 17 ||
                codigoOrigem == 19 || codigoOrigem == 20 ||
                codigoOrigem == 27 || codigoOrigem == 28)
            {
                // Finds the kits tied to one service request through requested parts or services
                // with KIT > 0. PrecoKit adds two halves, each 0 when null. Parts use stored
                // VAL_UNITARIO when CALCULA_PRECO is 'A' or 'P', otherwise stock
                // PRECO_PUBLICO_ATUAL. Services use the kit's VAL_UNITARIO when CALCULA_PRECO is
                // 'S' or 'A', otherwise the service's unit value, or the default price policy's
                // public price when that product is not positive. Example: 'A' with parts 2 × 15
                // and services 1.5 × 100 gives 30 + 150 = 180.
                sql = $@"select PKI.EMPRESA,
                                         OS.REVENDA,
                                         OS.CONTATO,
                                         OS.NRO_SOLICITACAO NroSolicitacao,
                                         PKI.KIT,
                                         PKI.MODELO_VEICULO ModeloVeiculo,
                                         PKI.KIT_FABRICA KitFabrica,
                                         PKI.DES_KIT DesKit,
                                         (Coalesce((case when PKI.CALCULA_PRECO in ('A', 'P') then
                                                        (select sum(quantidade * coalesce(VAL_UNITARIO, 0)) TOTAL_PECAS
                                                          from PEC_PECAS_KIT
                                                         where EMPRESA = PKI.EMPRESA
                                                           and KIT = PKI.KIT
                                                         group by PEC_PECAS_KIT.KIT)
                                                    else
                                                       (select SUM(PK.QUANTIDADE * PIE.PRECO_PUBLICO_ATUAL) VALOR_TOTAL
                                                          from PEC_PECAS_KIT PK
                                                         inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PK.EMPRESA and PIE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE)
                                                         where PK.EMPRESA = PKI.EMPRESA
                                                           and PK.KIT = PKI.KIT
                                                         group by PK.KIT)
                                                    end),0) + 
                                          Coalesce((case when PKI.CALCULA_PRECO IN ('S', 'A') then
                                                       (select SUM(PKS3.UNIDADE_TEMPO * PKS3.VAL_UNITARIO) VALOR_SERVICOS
                                                          from PEC_KIT_SERVICO PKS3
                                                         where PKS3.empresa = PKI.EMPRESA
                                                           and PKS3.kit = PKI.KIT
                                                         group by PKS3.KIT)
                                                    else
                                                      (SELECT SUM(OSO.VALOR_SERVICOS) from(                                                                  
		                                                                         select PKS1.EMPRESA,
		                                                                           PKS1.KIT,
		                                                                           PKS1.SERVICO,
		                                                                            case when coalesce((PKS1.UNIDADE_TEMPO * OS1.VAL_SERVICO_UNITARIO),0) > 0
			                                                                        	    then coalesce((PKS1.UNIDADE_TEMPO * OS1.VAL_SERVICO_UNITARIO),0)
			                                                                        	    else
			                                                                        	    (
							                                                                    select coalesce((PKS1.UNIDADE_TEMPO * PP.PRC_PUBLICO), 0) VALOR_SERVICOS
							                                                                      from OFI_PARAMETRO PAR, OFI_POLITICA_PRECO PP
							                                                                     where PKS1.EMPRESA      = PAR.EMPRESA
							                                                                       and PP.EMPRESA        = PAR.EMPRESA
							                                                                       and PP.REVENDA        = PAR.REVENDA
							                                                                       and PP.POLITICA_PRECO = PAR.POLITICA_PADRAO
							                                                                       and PAR.REVENDA       = OS.REVENDA
			                                                                        	    )
													                                    end VALOR_SERVICOS
		                                                                        from PEC_KIT_SERVICO PKS1
		                                                                        inner join OFI_SERVICO OS1 
		                                                                        on OS1.EMPRESA = PKS1.EMPRESA 
		                                                                        and OS1.SERVICO = PKS1.SERVICO 
		                                                                        where PKS1.EMPRESA=OS1.EMPRESA and PKS1.SERVICO=OS1.SERVICO and PKS1.KIT=PKI.KIT) OSO
		                                                    )
                                                    end ),0)
                                         ) PrecoKit,
                                         coalesce(max(((PKI.PRECO_PECAS + PKI.PRECO_SERVICOS) - (PKI.PRECO_SERVICOS * ((PKI.PER_MONTADORA_MO + PKI.PER_REDE_MO)/100)))), (MAX(PKI.PRECO_PECAS + PKI.PRECO_SERVICOS))) PrecoSub
                                    from OFI_SOLICITACAO OS
                                    left join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OS.EMPRESA and OPS.REVENDA = OS.REVENDA and OPS.CONTATO = OS.CONTATO and OPS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO and OPS.KIT > 0)
                                    left join OFI_SERVICO_SOLICITADO OSS on (OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and OSS.CONTATO = OS.CONTATO and OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO and OSS.KIT > 0)
                                   inner join PEC_KIT PKI on (PKI.EMPRESA = OS.EMPRESA and (PKI.KIT = OPS.KIT or  PKI.KIT = OSS.KIT))
                                   where OS.EMPRESA = :Empresa
                                     and OS.REVENDA = :Revenda
                                     and OS.CONTATO = :Contato
                                     and OS.NRO_SOLICITACAO = :NroSolicitacao
                                     {(kit.GetValueOrDefault(0) > 0 ? $" and PKI.KIT = {kit} " : " and PKI.KIT > 0 ")}
                                   group by PKI.EMPRESA,
                                            OS.REVENDA,
                                            OS.CONTATO,
                                            OS.NRO_SOLICITACAO,
                                            PKI.KIT,
                                            PKI.MODELO_VEICULO,
                                            PKI.KIT_FABRICA,
                                            PKI.DES_KIT,
                                            PKI.CALCULA_PRECO ";
            }
            else
            {
                // The exception leaves both ObterKits and ObterManutencaoAtendimentoKit before any
                // query runs.
                throw new BeltaroParametrosRequestInvalidos("Sistema não está preparado para consulta de Kits com o código de origem informado.");
            }

            return sql;
        }
    }
}
