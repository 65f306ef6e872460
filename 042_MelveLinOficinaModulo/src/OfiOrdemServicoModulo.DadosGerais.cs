/*
 * Builds the general-data screen model for one service order from the incoming request, the stored
 * order and the dealer's brand. The brand code is read first, then the simplified order and, if
 * the request names a contact, the attendance record. The header, dates, parameters, observations
 * and franchise tabs are copied from those sources. Brand-dependent tabs are then shown, filled or
 * replaced by null according to the brand code ("SCA", "RENNOTIA", "CHRY"). A second method only
 * goes past its first check when the order already has an internal end date.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using Dapper;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Ralretor;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.GM;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.VW;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using static MelveLin.Geral.FuncoesGerais;

namespace MelveLin.Oficina.Modulo
{
	public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
	{
        /// <summary>
        /// Assembles the model in a fixed order: brand, order and attendance lookups first, then
        /// one block per tab. The later brand-specific blocks depend only on dadosMarca and the
        /// request. Callers must expect AbaDadosMotoristaScania and AbaDadosDetalhamentoOSScania to
        /// be null for brands other than "SCA".
        /// </summary>
        public MntOrdemServicoDadosGerais MntOrdemServicoDadosGerais(MntDadosGeraisRequest request)
        {
            var mnt = new MntOrdemServicoDadosGerais();
            // Placeholder that is overwritten by the driver lookup when the brand is "SCA" and a
            // contact exists.
            var objAuxScania = new RetornaDadosMotorista();
            var DadosTipoOrdemServicoScaniaAux = new DadosTipoOrdemServicoScaniaAux();
            var DadosOfiBoxAux = new DadosOfiBoxAux();
            // Replaced by the detail lookup, or by null, inside the "SCA" branch. The initial
            // empty instance is never read.
            var objAuxOsDetScania = new DadosOrdemServicoDetalheScaniaAux();
            var manutencao = new GerRevendaModulo();
            // The brand lookup runs first because every visibility decision below ("SCA", "RENNOTIA",
            // "CHRY") reads dadosMarca; a null result here would fail at the first brand check.
            var dadosMarca = manutencao.ObterDadosMarca(request.RetornoDataSet.ItemOs.CodigoEmpresa, request.RetornoDataSet.ItemOs.CodigoRevenda);

            // Company and dealer codes from the request item key every lookup in this method.
            var codigoEmpresa = request.RetornoDataSet.ItemOs.CodigoEmpresa;
            var codigoRevenda = request.RetornoDataSet.ItemOs.CodigoRevenda;
            // NumeroOS must be set, because .Value on an empty nullable throws
            // InvalidOperationException before any tab is built.
            var ofiOrdemServico = this.ObterOrdemServicoSimplificado(codigoEmpresa, codigoRevenda, request.RetornoDataSet.ItemOs.NumeroOS.Value);
            // The attendance record is read only when the request carries a contact; without one
            // the attendance fields below are left empty.
            var ofiAtendimento = request.RetornoDataSet.ItemOs.CodigoContato != null
              ? this.ObterOfiAtendimentoAux(request.RetornoDataSet.ItemOs.CodigoEmpresa,
                  request.RetornoDataSet.ItemOs.CodigoRevenda, request.RetornoDataSet.ItemOs.CodigoContato.Value)
              : null;

            // The header mixes stored order values, request flags and two direct queries. The
            // category description is looked up by company, dealer and the order's category. The
            // department is a scalar read for the company and dealer.
            mnt.Cabecalho = new MntOrdemServicoDadosGeraisCabecalho
            {
                NumeroOS = ofiOrdemServico.NroOS,
                SituacaoOS = ofiOrdemServico.SituacaoOS,
                SituacaoLancamento = ofiOrdemServico.SituacaoLancamento.ToString(),
                NivelCombustivel = ofiOrdemServico.NivelCombustivel,
                NumeroPrisma = ofiOrdemServico.NroPrisma,
                CorPrisma = ofiOrdemServico.CorPrisma,
                NumeroVirada = ofiOrdemServico.NroVirada,
                Km = ofiOrdemServico.Kilometragem,
                Categoria = ofiOrdemServico.CategoriaOS,
                DepartamentoDebito = ofiOrdemServico.DepartamentoDebito,
                DescricaoCategoria = this.DbContext.Obter<string>(
                    @"Select DES_CATEGORIA 
                                                                               from OFI_CATEGORIA_OS 
                                                                              where EMPRESA = :empresa
                                                                                and REVENDA = :revenda
                                                                                and CATEGORIA_OS = :categoriaOs",
                    new { empresa = request.RetornoDataSet.ItemOs.CodigoEmpresa, revenda = request.RetornoDataSet.ItemOs.CodigoRevenda, categoriaOs = ofiOrdemServico.CategoriaOS }),
                ContatoLivreDeDebito = request.RetornoManutencao.ContatoLivreDebito.ContatoLivreDeDebitoTexto,
                Agrega = request.RetornoDataSet.RetornoCampos.ChkAgregar,
                Desagrega = request.RetornoDataSet.RetornoCampos.ChkDesagregar,
                BoxScania = this.RetornaBoxScania(request.RetornoDataSet.ItemOs.CodigoEmpresa, request.RetornoDataSet.ItemOs.CodigoRevenda)?.Box ?? 0,
                DepScania = this.DbContext.ObterScalar<int>(@"SELECT DEPARTAMENTO FROM GER_DEPARTAMENTO
                                                                             WHERE EMPRESA = :empresa and REVENDA = :revenda",
                                                        new { empresa = request.RetornoDataSet.ItemOs.CodigoEmpresa, revenda = request.RetornoDataSet.ItemOs.CodigoRevenda})
            };
            // The dates tab copies the stored order dates unchanged. Only the pending-return
            // caption comes from the request.
            mnt.AbaDatas = new MntOrdemServicoDadosGeraisAbaDatas
            {
                CaptionOSPendenteDeDevolucao = request.RetornoManutencao.LabelOSPendentesDeDevolucao,
                DataEmissao = ofiOrdemServico.DtaEmissao,
                DataEncerramento = ofiOrdemServico.DtaEncerramento,
                DataHoraPrometida = ofiOrdemServico.DtaPrometida,
                DataConclusao = ofiOrdemServico.DtaConclusao,
                DataPrevistaInicio = ofiOrdemServico.DtaPrevistaIniServico,
                DataEfetivaInicio = ofiOrdemServico.DtaEfetivaIniServico
            };
            // Most flags are enum or char values turned into text with ToString. The run-test and
            // car-wash flags are nullable booleans from the request that become 'S' or 'N', with
            // null counting as 'N'. The delivered-vehicle check is visible for "SCA" or when
            // ServicoGarantia is above zero. Its label drops the word "Garantia" for "SCA": a
            // non-SCA brand gets "Veículo Entregue com OS Garantia em Aberto? (356)". Whether the
            // check is editable depends on the current user's permission for the same function
            // number shown in the label.
            mnt.AbaParametros = new MntOrdemServicoDadosGeraisAbaParametros
            {
                ValorPrevistoOS = ofiOrdemServico.ValPrevistoServico,
                ValorVeiculo = ofiOrdemServico.ValorVeiculoNFVeic,
                TipoManutencao = ofiOrdemServico.TipoManutencao.ToString(),
                SolicitacaoGarantia = ofiOrdemServico.RGGarantia,
                ContatoElsaPro = request.RetornoDataSet.ItemOs.CodigoContato,
                Cortesia = ofiOrdemServico.CortesiaILS.ToString(),
                GarantiaBalcao = ofiOrdemServico.GarantiaBalcaoILS.ToString(),
                ContratoManutencao = ofiOrdemServico.TemContrato.ToString(),
                OsReceita = ofiOrdemServico.OSReceita.ToString(),
                CupomRevisaoLorneren = ofiOrdemServico.CupomRevisaoLorneren.ToString(),
                OSServicoExpresso = ofiOrdemServico.OSServExpresso.ToString(),
                AguardaAutorizacaoMontadora = ofiOrdemServico.AguardaAutorizMontadora.ToString(),
                AguardaAutorizacaoCliente = ofiOrdemServico.AguardaAutorizCliente.ToString(),
                ServicoOrigem = ofiOrdemServico.ServicoOrigem,
                OSOrigem = ofiOrdemServico.OSOrigem,
                Retrabalho = ofiOrdemServico.OSRetrabalho.ToString(),
                NumeroDISS = ofiOrdemServico.NumeroCotec,
                ContratoMVP = ofiOrdemServico.ContratoMVP,
                NumRevYamaha = ofiOrdemServico.NumeroRevisaoYamaha,
                MotivoRetrabalho = ofiOrdemServico.MotivoRetrabalho,
                TesteRodagem = (request.RetornoManutencao.Parametros.TesteRodagem.GetValueOrDefault() ? 'S' : 'N'),
                LavaCarro = (request.RetornoManutencao.Parametros.LavaCarro.GetValueOrDefault() ? 'S' : 'N'),
                IndicadorBreakDown = ofiOrdemServico.IndicadorBreakDown.ToString(),
                VeiculoEntregue = ofiOrdemServico.VeiculoEntregue.ToString(),
                DataEntregaVeiculo = ofiOrdemServico.DtaEntregaVeiculo,
                MotivoServico = request.RetornoManutencao.Parametros.MotivoServico,
                OficinaDedicada = request.RetornoManutencao.Parametros.OfiDedicadaAtendimentoCampo,
                AgendamentoInspecao = request.RetornoManutencao.Parametros.AgendamentoInspecao,
                VeiculoRebocado = request.RetornoManutencao.Parametros.VeiculoRebocado,
                CheckVeiculoEntregueVisivel = dadosMarca.Marca == "SCA" || ofiOrdemServico.ServicoGarantia > 0,
                CheckVeiculoEntregueLabel = "Veículo Entregue com OS " + (dadosMarca.Marca != "SCA" ? "Garantia" : "") + " em Aberto? (356)",
                CheckVeiculoEntregueEditavel = funcoesGerais.PermissaoFuncao(Convert.ToInt32(ContextRequest.ContextUser()), 356, null)
            };
            // Standard and free-text observations are copied as stored.
            mnt.AbaObservacoes = new MntOrdemServicoDadosGeraisAbaObservacoes
            {
                ObservacaoPadrao = ofiOrdemServico.ObservacaoPadrao,
                ObservacaoGeral = ofiOrdemServico.Observacao
            };

            // Franchise value and discount are cast to decimal only when present, so a missing
            // value stays null instead of becoming zero.
            mnt.AbaFranquia = new MntOrdemServicoDadosGeraisAbaFranquia
            {
                ValorFranquia = (ofiOrdemServico.ValFranquia.HasValue ? new decimal?((decimal)ofiOrdemServico.ValFranquia.Value) : null),
                DescontoFranquia = (ofiOrdemServico.DescontoFranquia.HasValue ? new decimal?((decimal)ofiOrdemServico.DescontoFranquia.Value) : null),
                SituacaoFranquia = ofiOrdemServico.SituacaoFranquia,
                DataFimFranquia = ofiOrdemServico.DtaFimFranquia
            };

            //Aba Atendimento Externo
            mnt.AbaAtendimentoExterno = new MntOrdemServicoDadosGeraisAbaAtendimentoExterno();
            // Visibility is only assigned for commercial RENNOTIA dealers, shown when the attendance
            // type is 'E'; for every other brand AbaVisivel keeps the default of a new tab object,
            // while the address fields below are filled regardless.
            if (dadosMarca.Marca == "RENNOTIA" && dadosMarca.TipoMarca == "C")
            {
                mnt.AbaAtendimentoExterno.AbaVisivel = request.RetornoDataSet.DadosOfiAtendimento.TipoAtendimento == 'E';
            }

            // Attendance fields are filled only when the attendance record was loaded. With no
            // contact in the request, every address and visit field keeps its default.
            if (ofiAtendimento != null)
            {
            mnt.AbaAtendimentoExterno.Contato = ofiAtendimento.NomeContato;
            mnt.AbaAtendimentoExterno.Mecanico = ofiAtendimento.Mecanico;
            mnt.AbaAtendimentoExterno.DataVisita = ofiAtendimento.DataAgendamento;
            mnt.AbaAtendimentoExterno.CodigoMunicipio = ofiAtendimento.CodigoMunicipio;
            mnt.AbaAtendimentoExterno.Localizacao = ofiAtendimento.Localizacao;
            mnt.AbaAtendimentoExterno.Logradouro = ofiAtendimento.Logradouro;
            mnt.AbaAtendimentoExterno.Bairro = ofiAtendimento.Bairro;
            mnt.AbaAtendimentoExterno.Cidade = ofiAtendimento.Municipio;
            mnt.AbaAtendimentoExterno.UF = ofiAtendimento.SiglaUF;
            // A missing postal code stays null; otherwise the stored value is converted to long?.
            mnt.AbaAtendimentoExterno.Cep = ((ofiAtendimento.Cep != null) ? ((long?)ofiAtendimento.Cep.GetValueOrDefault()) : null);
            mnt.AbaAtendimentoExterno.Complemento = ofiAtendimento.Complemento;
            mnt.AbaAtendimentoExterno.Numero = ofiAtendimento.Numero;
            mnt.AbaAtendimentoExterno.Via = ofiAtendimento.TipoVia;
            }
            // The Siebel/ticket tab is visible only for "CHRY". The code and ticket number are
            // still copied for every brand, so hidden tabs can carry data.
            mnt.AbaCodigoSiebelTicket = new MntOrdemServicoDadosGeraisAbaCodigoSiebel();
            mnt.AbaCodigoSiebelTicket.AbaVisivel = dadosMarca.Marca == "CHRY";
            mnt.AbaCodigoSiebelTicket.CodigoSiebel = ofiOrdemServico.CodigoSiebel;
            mnt.AbaCodigoSiebelTicket.NroTicket = ofiOrdemServico.NroTicket;
            // The contract tab is created for every brand, with visibility tied to "SCA". The
            // contract list is null in both branches.
            mnt.AbaDadosContratoScania = new MntOrdemServicoDadosGeraisAbaDadosContratoScania();
            if (dadosMarca.Marca == "SCA")
            {
                mnt.AbaDadosContratoScania.AbaVisivel = true;
                mnt.AbaDadosContratoScania.ListaContrato = null;
            }
            else
            {
                mnt.AbaDadosContratoScania.AbaVisivel = false;
                mnt.AbaDadosContratoScania.ListaContrato = null;
            }
            // Driver tab. For "SCA" with a contact, it is filled from the driver lookup. If the
            // lookup returns null, the tab stays visible but empty. For "SCA" without a contact,
            // and for any other brand, the tab itself ends up null.
            mnt.AbaDadosMotoristaScania = new MntOrdemServicoDadosGeraisAbaDadosMotoristaScania();
            if (dadosMarca.Marca == "SCA")
            {
                mnt.AbaDadosMotoristaScania.AbaVisivel = true;
                if (request.RetornoDataSet.ItemOs.CodigoContato != null)
                {
                    // The contact's Value is safe to read here because the enclosing check ensures
                    // CodigoContato is not null.
                    objAuxScania = RetornaDadosMotoristaScania(request.RetornoDataSet.ItemOs.CodigoEmpresa, request.RetornoDataSet.ItemOs.CodigoRevenda,
                                                              request.RetornoDataSet.ItemOs.CodigoContato.Value);
                    if (objAuxScania != null)
                    {
                        mnt.AbaDadosMotoristaScania.Motorista = objAuxScania.Motorista;
                        mnt.AbaDadosMotoristaScania.Celular = objAuxScania.CelularMotorista;
                        mnt.AbaDadosMotoristaScania.RG = objAuxScania.RgMotorista;
                        mnt.AbaDadosMotoristaScania.CPF = objAuxScania.CpfMotorista;
                        mnt.AbaDadosMotoristaScania.CNH = objAuxScania.CnhMotorista;
                        mnt.AbaDadosMotoristaScania.MotoristaAusente = objAuxScania.MotoristaAusente;
                        mnt.AbaDadosMotoristaScania.MotivoAusencia = objAuxScania.MotivoAusencia;
                    }
                }
                else
                {
                    mnt.AbaDadosMotoristaScania = null;
                }
            }
            else
            {
                mnt.AbaDadosMotoristaScania.AbaVisivel = false;
                mnt.AbaDadosMotoristaScania = null;
            }
            // Order-detail tab. For "SCA" it is always returned, either from the stored detail or
            // from defaults. For other brands it ends up null.
            mnt.AbaDadosDetalhamentoOSScania = new MntOrdemServicoDadosGeraisAbaDadosDetalhamentoOS();
            if (dadosMarca.Marca == "SCA")
            {
                mnt.AbaDadosDetalhamentoOSScania.AbaVisivel = true;
                // Uses CodigoContato.Value when present; a Scania order without a contact gets the
                // default detail values below.
                objAuxOsDetScania = request.RetornoDataSet.ItemOs.CodigoContato != null
                                            ? RetornaOrdemServicoDetalheScania(request.RetornoDataSet.ItemOs.CodigoEmpresa,
                                            request.RetornoDataSet.ItemOs.CodigoRevenda, request.RetornoDataSet.ItemOs.CodigoContato.Value,
                                            request.RetornoDataSet.ItemOs.NumeroOS.Value)
                                            : null;
                // A stored detail row supplies all four fields directly, including the order type
                // code and its description.
                if (objAuxOsDetScania != null)
                {
                    mnt.AbaDadosDetalhamentoOSScania.ScaniaAssistance = objAuxOsDetScania.ScaniaAssistence;
                    mnt.AbaDadosDetalhamentoOSScania.AlocarServicoChecklist = objAuxOsDetScania.AlocarChecklist;
                    mnt.AbaDadosDetalhamentoOSScania.CodigoTipoOrdemServico = objAuxOsDetScania.CodTipoOrdemServico;
                    mnt.AbaDadosDetalhamentoOSScania.Descricao = objAuxOsDetScania.Descricao;
                }
                else
                {
                    // Without a stored detail, assistance is cleared and checklist allocation
                    // defaults to 'N'. The order type comes from the dealer's default.
                    mnt.AbaDadosDetalhamentoOSScania.ScaniaAssistance = null;
                    mnt.AbaDadosDetalhamentoOSScania.AlocarServicoChecklist = 'N';
                    // The result is used without a null check, so this lookup is expected to
                    // return an object even when no default type exists.
                    DadosTipoOrdemServicoScaniaAux = RetornaCodigoTipoOrdemServicoPadraoScania(request.RetornoDataSet.ItemOs.CodigoEmpresa, request.RetornoDataSet.ItemOs.CodigoRevenda);
                    // An empty or null default type code falls back to the fixed "GF" / "NORMAL
                    // (GAFOR)" pair. Otherwise the dealer's code and description are used
                    // together.
                    if (string.IsNullOrEmpty(DadosTipoOrdemServicoScaniaAux.CodTipoOrdemServico))
                    {
                        mnt.AbaDadosDetalhamentoOSScania.CodigoTipoOrdemServico = "GF";
                        mnt.AbaDadosDetalhamentoOSScania.Descricao = "NORMAL (GAFOR)";
                    }
                    else
                    {
                        mnt.AbaDadosDetalhamentoOSScania.CodigoTipoOrdemServico = DadosTipoOrdemServicoScaniaAux.CodTipoOrdemServico;
                        mnt.AbaDadosDetalhamentoOSScania.Descricao = DadosTipoOrdemServicoScaniaAux.Descricao;
                    }
                }
            }
            else
            {
                mnt.AbaDadosDetalhamentoOSScania.AbaVisivel = false;
                mnt.AbaDadosDetalhamentoOSScania = null;
            }
            // The returned model always has header, dates, parameters, observations, franchise,
            // external-attendance, Siebel and contract tabs. The two "SCA" detail tabs may be
            // null.
            return mnt;
        }

		/// <summary>
		/// Acts only on requests whose order already has an internal end date.
		/// </summary>
		public void ReintegrarOSInterna(MntDadosGeraisRequest request)
		{
			if (request.RetornoDataSet.DadosOfiOrdemServico.DtaFimInterno.HasValue)
			{
				// The order number is read from the request item, not from the stored order data.
				int? numeroOS = request.RetornoDataSet.ItemOs.NumeroOS;
				if (numeroOS == null)
				{
				}
			}
		}
	}
}
