/*
 * Prices workshop services and parts from configured price policies, and groups related workshop
 * helpers around that pricing. Part prices get a percentage markup taken from one of four policy
 * slots, with separate slots for warranty pricing. Service prices come from the service record or
 * from per-type prices on a policy. The policy itself is chosen through a fallback chain of
 * client, then service contact, then default parameters. The helpers read invoice series and
 * department data, reset contract revision links, change a request description with logging and
 * queueing, and pick an internal-debit department from a vehicle's reservation. Most reads go
 * through DbContext and pass the caller's optional transaction down to the nested module calls.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Adds the selected policy slot's percentage to valor as valor + valor * pct / 100. For
        /// example, valor 200 with pct 15 gives 200 + 3000 / 100 = 230. A slot outside 1 to 4
        /// leaves the percentage unset, so valor is returned unchanged.
        /// </summary>
        public decimal CalculaPrecoPelaPolitica(PecParametroPctPolitica pPoliticas, int pPoliticaAtual, string pValorizacao, decimal valor)
        {
            // Despite its name, this is the divisor that turns a whole percentage into a fraction,
            // not a count of decimal places.
            decimal casasDecimais = 100;

            decimal? percentualPolitica = null;
            if (pValorizacao == "G")
            {
                // Warranty valuation ("G") takes a slot only when its warranty percentage is
                // non-zero. A missing or zero value leaves percentualPolitica null, so the price
                // is not marked up.
                if (pPoliticaAtual == 1 && !pPoliticas.PercentualPolitica1Gar.GetValueOrDefault().IsEqual(0))
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica1Gar);
                else
                if (pPoliticaAtual == 2 && !pPoliticas.PercentualPolitica2Gar.GetValueOrDefault().IsEqual(0))
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica2Gar);
                else
                if (pPoliticaAtual == 3 && !pPoliticas.PercentualPolitica3Gar.GetValueOrDefault().IsEqual(0))
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica3Gar);
                else
                if (pPoliticaAtual == 4 && !pPoliticas.PercentualPolitica4Gar.GetValueOrDefault().IsEqual(0))
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica4Gar);
            }
            else
            {
                // Unlike the warranty branch, the normal slots are taken even when zero. A zero
                // percentage adds nothing, so the result is the same as no markup.
                if (pPoliticaAtual == 1)
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica1);
                else
                if (pPoliticaAtual == 2)
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica2);
                else
                if (pPoliticaAtual == 3)
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica3);
                else
                if (pPoliticaAtual == 4)
                    percentualPolitica = Convert.ToDecimal(pPoliticas.PercentualPolitica4);
            }

            decimal? calculoPolDecimal = valor;
            if (percentualPolitica != null)
            {
                // The null check above keeps the nullable arithmetic from producing null, so
                // GetValueOrDefault here only unwraps the value.
                calculoPolDecimal = calculoPolDecimal + ((valor * percentualPolitica) / casasDecimais);
                return calculoPolDecimal.GetValueOrDefault(0);
            }
            else
            {
                return calculoPolDecimal.GetValueOrDefault(0);
            }
        }

        /// <summary>
        /// Maps the single-character service type code to the enum. A null or unlisted character
        /// returns the enum value 0.
        /// </summary>
        public TipoServicoOficinaEnum RetornaNumTipoServicoOficina(char? tipoServicoOficina)
        {
            TipoServicoOficinaEnum result = 0;
            if (tipoServicoOficina != null)
            {
                switch ((char)tipoServicoOficina)
                {
                    // D, F, H and E all fall through to the same public budget type.
                    case 'D':
                    case 'F':
                    case 'H':
                    case 'E': result = TipoServicoOficinaEnum.OrcamentoPublico; break;
                    case 'R': result = TipoServicoOficinaEnum.Revisao; break;
                    case 'G': result = TipoServicoOficinaEnum.Garantia; break;
                    case 'I': result = TipoServicoOficinaEnum.Interno; break;
                    case 'C': result = TipoServicoOficinaEnum.Cortesia; break;
                    default: break;
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves a service price in order: an explicit unit price wins, otherwise the value
        /// stored on the service record is used. A policy is consulted only when that value is null
        /// or zero. If nothing yields a price, 0 is returned.
        /// </summary>
        public decimal BuscaPrecoServico(int pEmpresa, int pRevenda, int pServico, TipoServicoOficinaEnum pTipo, decimal? pValorUnitario = null, bool pUsaPrecoSiteVW = false, OfiPoliticaPrecoModel pPolitica = null, int? pPoliticaCodigo = null, DbTransaction transaction = null)
        {
            if (pValorUnitario == null)
            {
                pValorUnitario = new OfiServicoModulo(DbContext).ObterValorUnitario(pEmpresa, pServico, transaction);
            }

            if (pValorUnitario.GetValueOrDefault() == 0)
            {
                // A policy object passed in takes precedence over pPoliticaCodigo. The code is
                // used for the lookup only when no object was supplied.
                if (pPolitica == null && pPoliticaCodigo != null)
                    pPolitica = new OfiPoliticaPrecoModulo(DbContext).GetOfiPoliticaPreco(pEmpresa, pRevenda, pPoliticaCodigo.Value, transaction);

                if (pPolitica != null)
                {
                    // A caller's request for the site price is kept only if the branch passes the
                    // brand check, so the flag may become false here.
                    pUsaPrecoSiteVW = UtilizaPrecoSiteVW(pEmpresa, pRevenda, pUsaPrecoSiteVW);

                    switch (pTipo)
                    {
                        case TipoServicoOficinaEnum.OrcamentoPublico:
                            pValorUnitario = pUsaPrecoSiteVW ? pPolitica.PrcSiteVw : pPolitica.PrcPublico; break;
                        case TipoServicoOficinaEnum.Garantia:
                            pValorUnitario = pPolitica.PrcGarantia; break;
                        case TipoServicoOficinaEnum.Interno:
                            pValorUnitario = pPolitica.PrcInterno; break;
                        case TipoServicoOficinaEnum.Revisao:
                            // Revision uses its own price when one is set and falls back to the
                            // public price when it is null.
                            pValorUnitario = pPolitica.PrcRevisao != null ? pPolitica.PrcRevisao : pPolitica.PrcPublico; break;
                        case TipoServicoOficinaEnum.Cortesia:
                            // Courtesy is priced with the warranty price, not with a price of its
                            // own.
                            pValorUnitario = pPolitica.PrcGarantia; break;
                        default: break;
                    }
                }
            }

            return pValorUnitario.GetValueOrDefault();
        }

        /// <summary>
        /// Queries the branch only when the flag is already true. It returns true only if
        /// CNPMarcas.VerificaMarca matches "VW" against the branch brand and TipoMarca is "A". A
        /// false input is returned without any lookup.
        /// </summary>
        public bool UtilizaPrecoSiteVW(int pEmpresa, int pRevenda, bool pUsaPrecoSiteVW, IDbTransaction transaction = null)
        {
            if (pUsaPrecoSiteVW)
            {
                var dadosRevenda = new GerRevendaModulo(DbContext).ObterDadosMarca(pEmpresa, pRevenda, transaction);
                pUsaPrecoSiteVW = CNPMarcas.VerificaMarca("VW", dadosRevenda.Marca) && dadosRevenda.TipoMarca == "A";
            }
            return pUsaPrecoSiteVW;
        }

        /// <summary>
        /// Picks the policy code through a fallback chain where null and 0 both mean "not set":
        /// first the client's own policy, then the service contact's policy, then the branch
        /// default. If every step yields nothing, the policy is requested with code 0.
        /// </summary>
        public OfiPoliticaPrecoModel ObterPoliticaPrecoServico(int pEmpresa, int pRevenda, int pCliente, long pContato = 0, IDbTransaction transaction = null)
        {
            int? pPolitica = new FatClienteModulo(DbContext).ObterPoliticaPreco(pCliente, transaction);

            // The contact step is skipped when pContato is 0 or negative, which is the default.
            if (pPolitica.GetValueOrDefault(0) == 0 && pContato > 0)
                pPolitica = new OfiAtendimentoModulo(DbContext).ObterPoliticaPreco(pEmpresa, pRevenda, pContato, transaction);

            if (pPolitica.GetValueOrDefault(0) == 0)
                pPolitica = new OfiParametroModulo(DbContext).ObterPoliticaPadrao(pEmpresa, pRevenda, transaction);

            return new OfiPoliticaPrecoModulo(DbContext).GetOfiPoliticaPreco(pEmpresa, pRevenda, pPolitica.GetValueOrDefault(0), transaction);
        }

        /// <summary>
        /// Reports whether parts pricing uses policies for the company and branch. It is true when
        /// any of the eight percentages, normal or warranty, is above 0.00001, so values at or
        /// below that threshold count as zero.
        /// </summary>
        public bool UtilizaPoliticaPrecoPecas(int empresa, int revenda, DbTransaction dbTransaction = null)
        {
            // coalesce turns null columns into 0, so an unset percentage counts as unused rather
            // than failing the comparisons below.
            var sqlPec = @"SELECT coalesce(PCT_POLITICA_1, 0) PercentualPolitica1,
                                coalesce(PCT_POLITICA_2, 0) PercentualPolitica2,
                                coalesce(PCT_POLITICA_3, 0) PercentualPolitica3,
                                coalesce(PCT_POLITICA_4, 0) PercentualPolitica4,
                                coalesce(PCT_POLITICA1_GAR, 0) PercentualPolitica1Gar, 
                                coalesce(PCT_POLITICA2_GAR, 0) PercentualPolitica2Gar, 
                                coalesce(PCT_POLITICA3_GAR, 0) PercentualPolitica3Gar, 
                                coalesce(PCT_POLITICA4_GAR, 0) PercentualPolitica4Gar
                           FROM PEC_PARAMETRO 
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda";

            var pctPolitica = DbContext.Obter<PecParametroPctPolitica>(
                                                sqlPec,
                                                new { empresa = empresa, revenda = revenda },
                                                dbTransaction);

            bool usaPolitica = false;
            if ((pctPolitica.PercentualPolitica1 > 0.00001) ||
                (pctPolitica.PercentualPolitica2 > 0.00001) ||
                (pctPolitica.PercentualPolitica3 > 0.00001) ||
                (pctPolitica.PercentualPolitica4 > 0.00001))
            {
                usaPolitica = true;
            }

            if ((pctPolitica.PercentualPolitica1Gar > 0.00001) ||
                (pctPolitica.PercentualPolitica2Gar > 0.00001) ||
                (pctPolitica.PercentualPolitica3Gar > 0.00001) ||
                (pctPolitica.PercentualPolitica4Gar > 0.00001))
            {
                usaPolitica = true;
            }

            return usaPolitica;
        }

        public string ObterPoliticaPrecoPecaPorUsuario(int usuario, DbTransaction dbTransaction = null)
        {
            // Returns the user's POLITICA_VENDAPC value as stored, with no interpretation here.
            var sqlUsuario = "Select POLITICA_VENDAPC from GER_USUARIO where USUARIO = :usuario";
            return DbContext.ObterScalar<string>(sqlUsuario, new { usuario = usuario }, dbTransaction);
        }

        public double ObterPercentualAcrescimoCustoMedio(string tipoTransacao, DbTransaction dbTransaction = null)
        {
            // Reads the average-cost markup percentage configured for the given transaction type.
            var sqlTipoTransacao = "Select PCT_ACRESC_CUSTO_MED from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :tipoTransacao";
            return DbContext.ObterScalar<double>(sqlTipoTransacao, new { tipoTransacao = tipoTransacao }, dbTransaction);
        }

        /// <summary>
        /// Releases a request's contract revision items back to open status "AB". It clears the
        /// usage date and every link to the consuming request on both the service and the part
        /// records. Both updates receive the same transaction, so the caller controls them as one
        /// unit.
        /// </summary>
        public void DeletarVinculoContrato(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            ofiContratoRevisaoServicoModulo.AlteraVinculo(new OfiContratoRevisaoServicoAlteracaoModel()
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao,
                DtaUtilizacao = null,
                ServicoSolEmpresa = null,
                ServicoSolRevenda = null,
                ServicoSolContato = null,
                ServicoSolNroSolicitacao = null,
                ServicoSolNroLancamento = null,
                Status = "AB"
            }, transaction);

            ofiContratoRevisaoPecaModulo.AlteraVinculo(new OfiContratoRevisaoPecaAlteracaoModel()
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao,
                DtaUtilizacao = null,
                PecaSolEmpresa = null,
                PecaSolRevenda = null,
                PecaSolContato = null,
                PecaSolNroSolicitacao = null,
                PecaSolNroLancamento = null,
                Status = "AB"
            }, transaction);
        }

        #region HELPER
        public string BuscaSerieNota(int empresa, int revenda, int codFormulario, DbTransaction dbTransaction = null)
        {
            // The query filters only by company and form, while revenda is used only in the error
            // text.
            string result = DbContext.Obter<string>(@"SELECT SERIE 
                                                      FROM GER_FORMULARIO_CAPA 
                                                     WHERE EMPRESA = :empresa 
                                                       and FORMULARIO = :codFormulario ",
                                                            new { empresa = empresa, codFormulario = codFormulario }, dbTransaction);

            // A missing series is not returned as null; the method throws instead, so callers
            // always get a value or an exception.
            if (result != null)
                return result;

            throw new BeltaroException($"[Erro 2064] Não foi encontrada a séria da nota fiscal,\r\n código do formulário [{codFormulario}], Empresa [{empresa}], Revenda [{revenda}]");
        }

        /// <summary>
        /// Returns the department's IDENTIFICACAO, or an empty string when no row is found, so
        /// callers never receive null.
        /// </summary>
        public string BuscaTipoDepartamento(int empresa, int revenda, int departamento, DbTransaction dbTransaction = null)
        {
            string tipo = DbContext.Obter<string>(
                 @"SELECT IDENTIFICACAO
                     from GER_DEPARTAMENTO
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and DEPARTAMENTO = :departamento", new { empresa = empresa, revenda = revenda, departamento = departamento });

            if (tipo is not null)
            {
                return tipo;
            }
            return "";
        }

        /// <summary>
        /// Returns true only when every step succeeds. The client must map to a destination company
        /// and branch, the chassis owner record for that client must read 'S', and reservation data
        /// must exist for the chassis. BuscaInfoVendedorReserva must then accept that data. The ref
        /// arguments are changed only in that last step and otherwise keep the caller's values.
        /// </summary>
        public bool BuscaDepartamentoDebInterno(int cliente, string chassi, ref int departamento, ref int empresa, ref int revenda, ref DateTime? dtaReserva, ref string revendaProprietario)
        {
            var result = false;
            var empresaRevendaDestino = GerRevendaModulo.BuscaEmpresaRevendaDestino(cliente);
            if (empresaRevendaDestino != null)
            {
                var ficha = new OfiFichaProprietarioModulo().ObterProprietarioAtualPeloChassiECliente(chassi, cliente);
                if (ficha != null)
                {
                    if (ficha == 'S')
                    {
                        var reserva = new VeiVeiculoModulo().BuscaInformacoesReserva(chassi);
                        if (reserva != null)
                        {
                            BuscaInfoVendedorReserva(reserva, ref result, ref empresa, ref revenda, ref departamento, ref dtaReserva);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Changes a request's description in a fixed order. The permission check throws before any
        /// write, and an unchanged description exits with nothing written. Otherwise the
        /// description is saved and a log row is written. The OS's mobile signature record is then
        /// deleted, and for the SCA brand an event is queued.
        /// </summary>
        public void TrocaDescricaoSolicitacao(TrocaDescricaoSolicitacaoRequest request, IScaOsEnviarService scaOsEnviarService, IMobileAssinaturaOrdemServicoModulo mobileAssinaturaOrdemServicoModulo)
        {
            // Each of these two lines builds its own GerRevendaModulo for the same company and
            // branch.
            var marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            var tipoMarca = new GerRevendaModulo(request.Empresa, request.Revenda).TipoMarca;

            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, PermissaoUsuarioEnum.AlterarPercentualServicoPosVenda))
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{(int)PermissaoUsuarioEnum.AlterarPercentualServicoPosVenda}].");

            if (request.Descricao == request.NovaDescricao)
                return;

            // The OS number is read before the update because both the log and the SCA queue entry
            // need it.
            var nroOs = new OfiOrdemServicoModulo().ObterNroOs(request.Empresa, request.Revenda, request.Contato);

            // Cleaning and uppercasing happen after the equality check. A new text that differs
            // from the old only in case or in removed characters is therefore still written and
            // logged.
            request.NovaDescricao = CNPUtils.LimpaCaracterInvalido(request.NovaDescricao).ToUpper();

            new OfiSolicitacaoModulo().AtualizaDescricaoOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.NovaDescricao);
            var sqlLog = SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "S", request.Contato.ToString(), "", request.NovaDescricao, request.NroSolicitacao.ToString(), request.Descricao, "", "", nroOs.ToString(), "P");
           
            // && binds tighter than ||, so this reads as (VW and type A) or VALVIVIA. For those
            // brands the log is rebuilt with the " - BRAVOS" suffix instead of an empty one.
            if (marca == "VW" && tipoMarca == "A" || marca == "VALVIVIA")
                sqlLog = SQLLogLancamento(request.Empresa, request.Revenda, request.Usuario, "S", request.Contato.ToString(), " - BRAVOS", request.NovaDescricao, request.NroSolicitacao.ToString(), request.Descricao, "", "", nroOs.ToString(), "P");

            DbContext.Execute(sqlLog, new { }, null);

            mobileAssinaturaOrdemServicoModulo.Deleta(request.Empresa, request.Revenda, request.Contato);

            if (marca == "SCA")
            {
                // The OS number falls back to 0 when the lookup returned null.
                scaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroOs = nroOs.GetValueOrDefault(0),
                    Evento = 'R',
                    Acao = 3,
                    NroSolicitacao = request.NroSolicitacao,
                    NroLancamento = 0,
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    Quantidade = 0
                });

            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Checks a new odometer reading against the previous one and returns true or throws, never
        /// returning false. For Mercedes, a higher nroVirada passes, and an equal nroVirada or -1
        /// needs km strictly above nroKmAux. For example, km 5000 against 5000 with equal nroVirada
        /// throws for Mercedes but passes otherwise.
        /// </summary>
        private bool VerificarKm(int revenda, bool isMercedes, int nroVirada, int nroViradaAux, int nroKmAux, int km, int nroOs)
        {
            if (isMercedes)
            {
                if (nroVirada > nroViradaAux)
                    return true;
                else if (nroVirada >= nroViradaAux || nroVirada == -1)
                {
                    if (km > nroKmAux)
                        return true;
                }
                throw new BeltaroException($"Quilometragem do veículo inferior/igual a quilometragem anterior. Revenda [{revenda}] O.S. [{nroOs}] KM [{nroViradaAux}][{nroKmAux}]");
            }
            else
            {
                // For other brands, km may equal the previous reading, provided nroVirada is not
                // lower or is -1.
                if (km >= nroKmAux)
                {
                    if (nroVirada >= nroViradaAux || nroVirada == -1)
                        return true;
                }
                // A higher nroVirada passes even when km is lower than before.
                if (nroVirada > nroViradaAux)
                    return true;

                throw new BeltaroException($"Quilometragem do veículo inferior a quilometragem da O.S. anterior. Revenda [{revenda}] O.S. [{nroOs}] KM [{nroViradaAux}][{nroKmAux}]");
            }
        }

        /// <summary>
        /// Chooses where an internal debit is charged from the vehicle's reservation. An active
        /// reservation ('S' with an end date not yet past) uses the seller's department, company
        /// and branch plus the end date, but only when all three seller keys are present and the
        /// seller is found.
        /// </summary>
        private void BuscaInfoVendedorReserva(DTO.Models.Veiculo.VeiVeiculoModel dadosReserva, ref bool result, ref int empresa, ref int revenda, ref int departamento, ref DateTime? dtaReserva)
        {
            if (dadosReserva.Reservado == 'S' && dadosReserva.DtaFimReserva != null
                && dadosReserva.DtaFimReserva >= DateTime.Now) //Veículo possui reserva ativa
            {
                if (dadosReserva.EmpresaVendedorReserva != null && dadosReserva.RevendaVendedorReserva != null && dadosReserva.VendedorReserva != null)
                {
                    var vendedor = new Faturamento.Modulo.FatVendedorModulo().BuscaInformacoesVendedor((int)dadosReserva.EmpresaVendedorReserva, (int)dadosReserva.RevendaVendedorReserva, (int)dadosReserva.VendedorReserva);
                    if (vendedor != null)
                    {
                        result = true;
                        departamento = (int)vendedor.Departamento;
                        empresa = (int)vendedor.Empresa;
                        revenda = (int)vendedor.Revenda;
                        dtaReserva = dadosReserva.DtaFimReserva;
                    }
                }
            }
            else if (dadosReserva.Reservado == 'N' || dadosReserva.Reservado == '\0' || (dadosReserva.DtaFimReserva != null && dadosReserva.DtaFimReserva < DateTime.Now)) //Reservado = 'N', '\0' ou dtaFiMReserva < hje 
            {
                result = true;
                departamento = (int)dadosReserva.Departamento;
                empresa = dadosReserva.Empresa;
                revenda = dadosReserva.RevendaOrigem;
            }
        }
        #endregion
    }
}
