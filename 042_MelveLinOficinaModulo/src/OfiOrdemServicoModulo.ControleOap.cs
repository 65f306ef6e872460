/*
 * Reads and updates the workshop service-order record (OFI_ORDEM_SERVICO) and its linked
 * attendance, client, vehicle and parameter rows for service-control screens, checkout, expiry
 * checks, valuation printing and a consultant summary. Most methods build SQL with named
 * :parameters and hand it to DbContext, with the optional transaction passed through so the
 * caller's unit of work is used. OsVencida depends on ObterDadosVencimentoOs for due dates. The
 * valuation report first sets up the closing processor from the attendance data and then reads the
 * taxes it computes. The summary query is passed as a format template to GerarUnionSQL.
 */
using Dapper;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.GM;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
		#region Controle de Serviço OAP
		/// <summary>
		/// Builds the header data for the service-control form of one order, picking the delivery
		/// or billing address columns of the client. All joins are inner comma joins, so the query
		/// returns no row if the attendance, vehicle record, model, contact, client or salesperson
		/// link is missing.
		/// </summary>
		public ControleServicoOapDadosBasicos ObterDadosControleServicoOap(ControleServicoOapRequest request, EnumTipoEndereco tipoEndereco, DbTransaction transaction = null)
		{
			// ENTREGA maps to "ENTREGA" and every other value maps to "COBRANCA". Only these two
			// literals are spliced into the column names, so the SQL text can only name one of two
			// fixed column sets, for example CLI.LOGRADOURO_ENTREGA or CLI.LOGRADOURO_COBRANCA.
			string tipoEnderecoV = tipoEndereco == EnumTipoEndereco.ENTREGA ? "ENTREGA" : "COBRANCA";


			// The two team subselects take MAX separately over the mechanics of all services on
			// the order, so RamalEquipe and NomeEquipe are each the largest value and need not
			// come from the same team. ConcVendedora is the DN and trade name of the vehicle
			// record's dealer, cut to 50 characters, when a first-sale date exists, and the
			// literal 'OUTRAS' otherwise.
			string query = $@"select OS.NRO_OS as NroOs,
                                   ATENDE.CLIENTE_FATURAMENTO ClientePagador,
                                   OS.CONTATO,
                                   OS.DTA_EMISSAO DtaEmissao,
                                   OS.DTA_PROMETIDA DtaPrometida,
                                   OS.SERVICO_EXTERNO ServicoExterno,
                                   OS.SERVICO_REVISAO ServicoRevisao,
                                   OS.SERVICO_INTERNO ServicoInterno,
                                   OS.SERVICO_GARANTIA ServicoGarantia,
                                   OS.NIVEL_COMBUSTIVEL NivelCombustivel,
                                   CLI.CLIENTE Cliente,
                                   CLI.FISJUR FisJur,
                                   CLI.TELEFONE Telefone,
                                   CLI.DDD_TELEFONE DddTelefone,
                                   CLI.CELULAR Celular,
                                   CLI.DDD_CELULAR DddCelular,
                                   CLI.NOME Nome,
                                   CLI.TIPOVIA_{tipoEnderecoV} TipoVia,
                                   CLI.LOGRADOURO_{tipoEnderecoV} Logradouro,
                                   CLI.COMPLEMENTO_{tipoEnderecoV} Complemento,
                                   CLI.BAIRRO_{tipoEnderecoV} Bairro,
                                   CLI.MUNICIPIO_{tipoEnderecoV} Municipio,
                                   CLI.UF_{tipoEnderecoV} Uf,
                                   CLI.CEP_{tipoEnderecoV} Cep,
                                   CLI.E_MAIL_CASA Email,
                                   FIC.MOTOR Motor,
                                   FIC.ANO_FABRICACAO AnoFabricacao,
                                   FIC.RENAVAM Renavam,
                                   VEND.NOME NomeVendedor,
                                   VEND.TELEFONE TelefoneVendedor,
                                   MOD.DES_MODELO DesModelo,
                                   (SELECT MAX(OEM.RAMAL_EQUIPE)
                                      FROM OFI_MECANICO OM,
                                           OFI_EQUIPE_MECANICO OEM,
                                           OFI_SERVICO_OS OSO 
                                     WHERE OS.EMPRESA   = OSO.EMPRESA 
                                       AND OS.REVENDA   = OSO.REVENDA 
                                       AND OS.NRO_OS    = OSO.NRO_OS 
                                       AND OSO.EMPRESA  = OM.EMPRESA 
                                       AND OSO.REVENDA  = OM.REVENDA 
                                       AND OSO.MECANICO = OM.MECANICO 
                                       AND OM.EMPRESA   = OEM.EMPRESA 
                                       AND OM.REVENDA   = OEM.REVENDA 
                                       AND OM.EQUIPE    = OEM.EQUIPE) RamalEquipe,
                                   (SELECT MAX(OEM.NOME_EQUIPE) 
                                      FROM OFI_MECANICO OM,
                                           OFI_EQUIPE_MECANICO OEM,
                                           OFI_SERVICO_OS OSO 
                                     WHERE OS.EMPRESA   = OSO.EMPRESA 
                                       AND OS.REVENDA   = OSO.REVENDA 
                                       AND OS.NRO_OS    = OSO.NRO_OS 
                                       AND OSO.EMPRESA  = OM.EMPRESA 
                                       AND OSO.REVENDA  = OM.REVENDA 
                                       AND OSO.MECANICO = OM.MECANICO 
                                       AND OM.EMPRESA   = OEM.EMPRESA 
                                       AND OM.REVENDA   = OEM.REVENDA 
                                       AND OM.EQUIPE    = OEM.EQUIPE) NomeEquipe,
                                   (SELECT GR.NOME_MARCA 
                                      FROM GER_MARCA GR, 
                                           VEI_FAMILIA VF
                                     WHERE VF.EMPRESA = MOD.EMPRESA 
                                       AND VF.FAMILIA = MOD.FAMILIA 
                                       AND GR.MARCA   = VF.MARCA) NomeMarca, 
                                   (SELECT DES_COR FROM VEI_COR 
                                    WHERE EMPRESA = OS.EMPRESA  
                                    AND COR = FIC.COR) DesCor,     
                                   case when FIC.DTA_PRIMEIRA_VENDA is not null 
                                        then (select cast(concat(FPJ.DN, '-', GER.NOME_FANTASIA) as varchar(50))
                                                from GER_REVENDA GER, FAT_PESSOA_JURIDICA FPJ
                                               where FIC.EMPRESA = GER.EMPRESA
                                                 and FIC.REVENDA = GER.REVENDA
                                                 and GER.CLIENTE = FPJ.CLIENTE)
                                        else cast('OUTRAS' as varchar(50)) 
                                   end ConcVendedora,
                                   FIC.DTA_VENDA DtaVenda,
                                   FIC.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda,
                                   FIC.CHASSI Chassi,
                                   FIC.CERTIFICADO CertificadoGarantia,
                                   FIC.PLACA
                              from OFI_ORDEM_SERVICO OS,
                                   OFI_ATENDIMENTO ATENDE,
                                   OFI_FICHA_SEGUIMENTO FIC,
                                   CAC_CONTATO CONT,
                                   FAT_CLIENTE CLI,
                                   FAT_VENDEDOR VEND,
                                   VEI_MODELO MOD
                             where OS.EMPRESA = :Empresa
                               and OS.REVENDA = :Revenda
                               and OS.NRO_OS = :NroOs
                               and ATENDE.EMPRESA = OS.EMPRESA
                               and ATENDE.REVENDA = OS.REVENDA
                               and ATENDE.CONTATO = OS.CONTATO
                               and FIC.CHASSI     = ATENDE.CHASSI
                               and MOD.EMPRESA    = FIC.EMPRESA
                               and MOD.MODELO     = FIC.MODELO
                               and CONT.EMPRESA   = ATENDE.EMPRESA
                               and CONT.REVENDA   = ATENDE.REVENDA
                               and CONT.CONTATO   = ATENDE.CONTATO
                               and CLI.CLIENTE    = CONT.CLIENTE
                               and VEND.EMPRESA   = ATENDE.EMPRESA
                               and VEND.REVENDA   = ATENDE.REVENDA
                               and VEND.VENDEDOR  = ATENDE.VENDEDOR ";
			// The request object supplies :Empresa, :Revenda and :NroOs by property name.
			var result = DbContext.Obter<ControleServicoOapDadosBasicos>(query, request, transaction);

			return result;
		}
		#endregion

        /// <summary>
        /// Decides whether the order goes to the checkout counter for one service type. It returns
        /// true only when the status column that matches the type character is greater than 7. For
        /// example, 'E' with ServicoExterno 8 gives true and with 7 gives false. A character that
        /// matches no branch gives false.
        /// </summary>
        public bool OSEnviadaFrenteCaixa(int empresa, int revenda, int nroOs, char tipoServicoOS)
        {
            // The brand is read up front because the 'C' branch applies only when
            // CNPMarcas.VerificaMarca matches it against "SCA".
            string marca = GerMarcaModulo.ObterMarca(empresa, revenda);

            var ordemServico = ObterOrdemServicoSimplificado(empresa, revenda, nroOs);
            bool enviaFrenteCaixa = false;

            #region Serviçoes de Retorno
            // The type characters are distinct, so at most one branch can match. 'F' checks
            // SituacaoFranquia rather than a service column.
            if (tipoServicoOS == 'I' && ordemServico.ServicoInterno > 7)
            {
                enviaFrenteCaixa = true;
            }
            else if (tipoServicoOS == 'E' && ordemServico.ServicoExterno > 7)
            {
                enviaFrenteCaixa = true;
            }
            else if (tipoServicoOS == 'G' && ordemServico.ServicoGarantia > 7)
            {
                enviaFrenteCaixa = true;
            }
            else if (tipoServicoOS == 'R' && ordemServico.ServicoRevisao > 7)
            {
                enviaFrenteCaixa = true;
            }
            else if (tipoServicoOS == 'F' && ordemServico.SituacaoFranquia > 7)
            {
                enviaFrenteCaixa = true;
            }
            else if (CNPMarcas.VerificaMarca(marca, "SCA") && tipoServicoOS == 'C' && ordemServico.ServicoPmsScania > 7)
            {
                enviaFrenteCaixa = true;
            }
            #endregion

            return enviaFrenteCaixa;
        }
        /// <summary>
        /// Writes the transaction code into the per-type transaction column of the order. 'I', 'E',
        /// 'G' and 'R' map to TRANSACAO_INTERNA, TRANSACAO_EXTERNA, TRANSACAO_GARANTIA and
        /// TRANSACAO_REVISAO.
        /// </summary>
        public void AtualizaTipoTransacao(int empresa, int revenda, int nroOs, char tipoServicoOS, string transacao, DbTransaction transaction = null)
        {
            string concatSql = string.Empty;
            if (tipoServicoOS == 'I')
            {
                concatSql = "TRANSACAO_INTERNA";
            }
            else if (tipoServicoOS == 'E')
            {
                concatSql = "TRANSACAO_EXTERNA";
            }
            else if (tipoServicoOS == 'G')
            {
                concatSql = "TRANSACAO_GARANTIA";
            }
            else if (tipoServicoOS == 'R')
            {
                concatSql = "TRANSACAO_REVISAO";
            }
            // The column name is concatenated into the SQL because a column cannot be bound as a
            // parameter. Only the fixed names chosen above are placed there, and the value itself
            // is bound as :transacao.
            string query = $@"Update OFI_ORDEM_SERVICO set " + concatSql + @" = :transacao
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NRO_OS  = :nroOs";
            DbContext.Execute(query, new { empresa, revenda, nroOs, transacao }, transaction, true);
        }
        /// <summary>
        /// Returns true when the order's solicitation type has a due date that has passed and no
        /// authorizer is recorded for that type. Due dates come from ObterDadosVencimentoOs and are
        /// compared with the database server's clock, not the application's clock.
        /// </summary>
        public bool OsVencida(int empresa, int revenda, int nroOs, DbTransaction dbTransaction = null)
        {
            string marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            // The solicitation row is loaded as a dictionary. The null-conditional reads make a
            // missing row or a missing TIPO_SERVICO_OS value fail every branch, so the method
            // returns false.
            var solicitacao = DbContext.ToDictionary(moduloFuncoesGeraisOficina.MontaSQLSolicitacoes(empresa, revenda, nroOs, false, " Select 1 IndTot, OS.* from OFI_SOLICITACAO OS "), new { });
            
            VencimentoOSModel vOS = ObterDadosVencimentoOs(empresa, revenda, nroOs, dbTransaction);

            // A null due date means no expiry is set for that type, so the branch fails. For
            // example, an order issued on day D with a 5-day parameter falls due on D+5 and counts
            // as expired from that moment if its authorizer value is empty.
            if (solicitacao?["TIPO_SERVICO_OS"]?.ToString() == "E" && vOS.VencimentoOSExt != null &&
                    vOS.VencimentoOSExt <= funcoesGerais.DataHoraBD() && vOS.AutorizanteOSExt == "")
            {
                return true;
            }
            else if (solicitacao?["TIPO_SERVICO_OS"]?.ToString() == "I" && vOS.VencimentoOSInt != null &&
                    vOS.VencimentoOSInt <= funcoesGerais.DataHoraBD() && vOS.AutorizanteOSInt == "")
            {
                return true;
            }
            else if (solicitacao?["TIPO_SERVICO_OS"]?.ToString() == "G" && vOS.VencimentoOSGar != null &&
                    vOS.VencimentoOSGar <= funcoesGerais.DataHoraBD() && vOS.AutorizanteOSGar == "")
            {
                return true;
            }
            else if (solicitacao?["TIPO_SERVICO_OS"]?.ToString() == "R" && vOS.VencimentoOSRev != null &&
                    vOS.VencimentoOSRev <= funcoesGerais.DataHoraBD() && vOS.AutorizanteOSRev == "")
            {
                return true;
            }
            else if (CNPMarcas.VerificaMarca(marca, "SCA") && solicitacao?["TIPO_SERVICO_OS"]?.ToString() == "C" && vOS.VencimentoOSPms != null &&
                    vOS.VencimentoOSPms <= funcoesGerais.DataHoraBD() && vOS.AutorizanteOSPms == "")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Computes a due date per service type by adding the day count from OFI_PARAMETRO to the
        /// emission date. The date is produced only when both that day count and the order's
        /// service column are greater than zero; otherwise it is null. Each due date is paired with
        /// the login of the user who authorized that type. The inner join means an empty result
        /// when the company and branch have no parameter row.
        /// </summary>
        public VencimentoOSModel ObterDadosVencimentoOs(int empresa, int revenda, int nroOs, DbTransaction dbTransaction = null)
        {
            // The Pms date is built from DIAS_VENCIMENTO_OS_G together with SERVICO_PMS_SCANIA,
            // and its authorizer comes from USUARIO_AUTORIZANTE_OS_PMS_SCA.
            string query = @"Select case when (PAR.DIAS_VENCIMENTO_OS_E > 0 and OS.SERVICO_EXTERNO > 0)
                                    then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_E
                                    else null end VencimentoOSExt,
                               (Select US.LOGIN from GER_USUARIO US 
                                 where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_E) AutorizanteOSExt,
                               case when (PAR.DIAS_VENCIMENTO_OS_I > 0 and OS.SERVICO_INTERNO > 0)
                                    then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_I
                                    else null end VencimentoOSInt,
                               (Select US.LOGIN from GER_USUARIO US 
                                 where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_I) AutorizanteOSInt,
                               case when (PAR.DIAS_VENCIMENTO_OS_G > 0 and OS.SERVICO_GARANTIA > 0)
                                    then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                                    else null end VencimentoOSGar,
                               (Select US.LOGIN from GER_USUARIO US 
                                 where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_G) AutorizanteOSGar,
                               case when (PAR.DIAS_VENCIMENTO_OS_R > 0 and OS.SERVICO_REVISAO > 0)
                                    then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_R
                                    else null end VencimentoOSRev,
                               (Select US.LOGIN from GER_USUARIO US 
                                 where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_R) AutorizanteOSRev, 
                               case when (PAR.DIAS_VENCIMENTO_OS_G > 0 and OS.SERVICO_PMS_SCANIA > 0)
                                    then OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                                    else null end VencimentoOSPms,
                               (Select US.LOGIN from GER_USUARIO US 
                                 where US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_PMS_SCA) AutorizanteOSPms
                          from OFI_ORDEM_SERVICO OS
                               inner join (Select EMPRESA,
                                                  REVENDA,
                                                  DIAS_VENCIMENTO_OS_R, 
                                                  DIAS_VENCIMENTO_OS_G, 
                                                  DIAS_VENCIMENTO_OS_I, 
                                                  DIAS_VENCIMENTO_OS_E
                                             from OFI_PARAMETRO) PAR 
                            on PAR.EMPRESA = OS.EMPRESA
                           and PAR.REVENDA = OS.REVENDA
                         where OS.EMPRESA = :empresa
                           and OS.REVENDA = :revenda
                           and OS.NRO_OS  = :nroOs";

            return DbContext.Obter<VencimentoOSModel>(query, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Deletes only the order header row selected by company, branch and order number. Child
        /// rows are not touched by this statement.
        /// </summary>
        public void ExcluirOfiOrdemServico(int empresa, int revenda, int nroOs, DbTransaction dbTransaction = null)
        {
            string sql = @"Delete from OFI_ORDEM_SERVICO
						  where EMPRESA = :empresa 
						    and REVENDA = :revenda
						    and NRO_OS  = :nroOs";

            DbContext.Execute(sql, new { empresa, revenda, nroOs }, dbTransaction, true);
        }
        /// <summary>
        /// Produces the valuation report for an order. It checks that the order exists, loads its
        /// attendance, computes the closing taxes, copies them into the parameters and sends them
        /// to the report generator.
        /// </summary>
        public RelatorioBeltaroAutoIntegradorResponseModel GeraImpressaoValorizacaoOs(ImprimirValorizacaoOsModel parametros, IProcessaFechamentoOsModulo processaFechamentoOsModulo)
        {
            if (!ExisteRegistro(parametros.Empresa, parametros.Revenda, parametros.NroOS))
            {
                // A missing order stops here with status 412, before any tax processing or report
                // request is made.
                throw new BeltaroException($"[Erro 2572] Ordem de serviço [{parametros.NroOS}] não cadastrada.", statusCode: 412);
            }

            long contato = ObterContato(parametros.Empresa, parametros.Revenda, parametros.NroOS);
            OfiAtendimento atendimento = ofiAtendimentoModulo.ObterAtendimento(parametros.Empresa, parametros.Revenda, contato);

            // The processing time and the user's login are stamped on the parameters because the
            // report receives the same object.
            parametros.DataProcessamentoDT = DateTime.Now;
            parametros.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(parametros.Usuario).Login;

            // The closing processor is set up with the attendance's invoice and billing clients
            // before any tax is computed. CalculaImpostosFechamentoOs takes no arguments, so it
            // depends on this call having been made first.
            processaFechamentoOsModulo.InicializaProcessaFechamentoOs(new ProcessaFechamentoOsRequest
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                NroOs = parametros.NroOS,
                Contato = contato,
                TipoServicoOs = 'X',
                Usuario = parametros.Usuario,
                ClienteNf = atendimento.ClienteEmissaoNf,
                ClienteNfSer = atendimento.ClienteEmissaoNfS,
                ClienteFaturamento = atendimento.ClienteFaturamento,
                ClienteFaturamentoServico = atendimento.ClienteFaturamentoS
            });

			var impostos = processaFechamentoOsModulo.CalculaImpostosFechamentoOs();

			parametros.ValorTotalPCC = impostos.ValPcc;

			// IR is added into the retained ISSQN only when both amounts are positive. For
			// example, IR 10 and ISS 5 give 15, while IR 10 and ISS 0 give 0. The IR total is
			// always set on its own below.
			if (impostos.ValIrReinf > 0 && impostos.ValIssRetido > 0)
			{
				parametros.ValorISSQNRetido = impostos.ValIrReinf + impostos.ValIssRetido;
			}
			else
			{
				parametros.ValorISSQNRetido = impostos.ValIssRetido;
			}

			parametros.ValorTotalIR = impostos.ValIrReinf;			

            // The parameters object is passed to the constructor and also set as Parametros. The
            // report name selects the layout that the generator renders.
            var impValOs = new RelatorioBeltaroAutoIntegradorParametrosModel(parametros)
            {
                Relatorio = "ImprimirValorizacaoOS",
                Parametros = parametros
            };

            return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(impValOs);
        }

        /// <summary>
        /// Fills the opening state of the valuation screen: the order number, the client name, and
        /// one flag per service type that is true when that service column is greater than zero.
        /// </summary>
        public IniciarTelaValorizacaoOSModel InicializarTelaValorizacaoOS(int empresa, int revenda, int nroOs)
        {
            if (!ExisteRegistro(empresa, revenda, nroOs))
            {
                throw new BeltaroException($"[Erro 2572] Ordem de serviço [{nroOs}] não cadastrada.", statusCode: 412);
            }

            long contato = ObterContato(empresa, revenda, nroOs);
            // The contact is read first because the order data and the client lookup are both
            // keyed by it.
            var dadosOs = ObterDadosOrdemServico(empresa, revenda, contato, -1);

            // A new local OfiAtendimentoModulo is created here instead of reusing the class field.
            // It is cast to the interface to call ObterClienteContato.
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
            int cliente = ((IOfiAtendimentoModulo)ofiAtendimentoModulo).ObterClienteContato(empresa, revenda, contato);
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            string nomeCliente = fatClienteModulo.ObterClienteNome(cliente);

            return new IniciarTelaValorizacaoOSModel
            {
                NroOS = nroOs,
                NomeCliente = nomeCliente,
                Externa = dadosOs.ServicoExterno > 0,
                Interna = dadosOs.ServicoInterno > 0,
                Garantia = dadosOs.ServicoGarantia > 0,
                Revisao = dadosOs.ServicoRevisao > 0,
                ContratoPMS = dadosOs.ServicoPmsScania > 0
            };
        }

        /// <summary>
        /// Sets SITUACAO_XENTRY on one order to the given value, inside the caller's transaction
        /// when one is passed.
        /// </summary>
        public void AlteraSituacaoXentry(int empresa, int revenda, int nroOs, string situacao, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_ORDEM_SERVICO set SITUACAO_XENTRY = :situacao
								  where EMPRESA = :empresa
									and REVENDA = :revenda
									and NRO_OS = :nroOs ", new { situacao, empresa, revenda, nroOs }, transaction, true);
        }

        /// <summary>
        /// Lists the orders with SITUACAO_OS 0 or 1 whose attendance belongs to the given chassis.
        /// Each row carries the name of the attendance's salesperson as Consultor. An attendance
        /// whose salesperson row is missing drops out because of the inner join.
        /// </summary>
        public List<OfiOrdemSevicoResumoModel> ListarOSAbertasChassi(int empresa, int revenda, string chassi)
        {
            string query = @"SELECT OOS.EMPRESA Empresa,
                                       OOS.REVENDA Revenda,     
                                       OOS.NRO_OS NumeroOS,
                                       OOS.SERVICO_EXTERNO ServicoExterno,
                                       OOS.SERVICO_INTERNO ServicoInterno,
                                       OOS.SERVICO_REVISAO ServicoRevisao,
                                       OOS.SERVICO_GARANTIA ServicoGarantia,
                                       OOS.DTA_EMISSAO DtaAbertura,
                                       OOS.NRO_VIRADA NumeroVirada,
                                       OOS.KILOMETRAGEM Km,
                                       OOS.OBSERVACAO Observacoes,
                                       VEN.NOME Consultor
                                  FROM OFI_ORDEM_SERVICO OOS,
                                       OFI_ATENDIMENTO OAT,
                                       FAT_VENDEDOR VEN
                                 WHERE OAT.EMPRESA = :empresa 
                                   AND OAT.REVENDA = :revenda 
                                   AND OAT.CHASSI  = :chassi 
                                   AND OOS.EMPRESA = OAT.EMPRESA 
                                   AND OOS.REVENDA = OAT.REVENDA 
                                   AND OOS.CONTATO = OAT.CONTATO
                                   AND OOS.SITUACAO_OS IN (0, 1) 
                                   AND VEN.EMPRESA = OAT.EMPRESA 
                                   AND VEN.REVENDA = OAT.REVENDA 
                                   AND VEN.VENDEDOR = OAT.VENDEDOR";
            // No transaction is passed, so this read runs outside any unit of work the caller
            // holds.
            return DbContext.ObterLista<OfiOrdemSevicoResumoModel>(query, new { empresa, revenda, chassi });
        }

        /// <summary>
        /// Returns the TIPO_SERVICO of every solicitation on the order's contact. There is no
        /// DISTINCT, so the same type appears once per solicitation that has it.
        /// </summary>
        public List<OfiSolicitacoes> ListaTipoServico(int Empresa, int Revenda, int NroOs, DbTransaction transaction = null)
        {
            string sqlBase = @"SELECT SOL.TIPO_SERVICO TipoServico
                        FROM OFI_ORDEM_SERVICO OOS
                        INNER JOIN OFI_SOLICITACAO SOL ON (SOL.EMPRESA = OOS.EMPRESA
                                                       AND SOL.REVENDA = OOS.REVENDA
                                                       AND SOL.CONTATO = OOS.CONTATO)   
                         WHERE OOS.EMPRESA = :Empresa
                           AND OOS.REVENDA = :Revenda
                           AND OOS.NRO_OS = :NroOs ";

            return DbContext.ObterLista<OfiSolicitacoes>(sqlBase, new { Empresa, Revenda, NroOs }, transaction);
        }

        /// <summary>
        /// Reads the order number linked to an attendance contact. The return type is nullable,
        /// allowing for a contact that has no order.
        /// </summary>
        public int? RetornaNroOsContato(int empresa, int revenda, long contato)
        {
            string sqlBase = @"SELECT NRO_OS
                   FROM OFI_ORDEM_SERVICO
                  WHERE EMPRESA = :empresa
                    AND REVENDA = :revenda
                    AND CONTATO = :contato ";

            return DbContext.ExecuteScalar<int?>(sqlBase, new { empresa, revenda, contato });
        }
        /// <summary>
        /// Sets the completion date of one order. The statement is run through ObterScalar, and its
        /// bool result is returned to the caller unchanged.
        /// </summary>
        public bool AtualizaDataConclusao(int Empresa, int Revenda, int NroOs, DateTime DataConclusao, IDbTransaction dbTransaction = null)
        {
            string sqlBase = @" UPDATE OFI_ORDEM_SERVICO
                         SET DTA_CONCLUSAO = :DataConclusao
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND NRO_OS = :NroOs ";

            return DbContext.ObterScalar<bool>(sqlBase, new { Empresa, Revenda, NroOs, DataConclusao }, dbTransaction);
        }

        /// <summary>
        /// Sums the net part and service values per salesperson and solicitation service type for
        /// the star-class checklist summary. The text contains the composite placeholders {0} to
        /// {4}, and the template is handed with the request to GerarUnionSQL. The SQL runs with
        /// null parameters, so every value must already be in the text.
        /// </summary>
        public List<InfoCheckListStarClassResumoResponse> ObterDadosResumoCheckListStarClass(InfoCheckListStarClassRequest request, IDbTransaction transaction = null)
        {
            // T2 and T1 total each solicitation's non-cancelled lines ('N') as value × quantity
            // minus discount. For example, 100 × 2 with a 20 discount gives 180. The left joins
            // with coalesce make a solicitation without lines count as 0. T2 also inner-joins
            // OFI_SERVICO, so service lines without a catalog row are excluded. Orders with
            // SITUACAO_OS 7 are left out.
            string sqlBase = @" select  FV.VENDEDOR CodigoVendedor
                                   ,FV.NOME NomeVendedor
                                   ,OS.TIPO_SERVICO TipoServico
                                   ,SUM(coalesce((T1.VALOR), 0)) ValorPeca
                                   ,SUM(coalesce((T2.VALOR), 0)) ValorServico
                              from  OFI_ORDEM_SERVICO OOS
                                   ,OFI_ATENDIMENTO OA
                                   ,FAT_VENDEDOR FV
                                   ,OFI_SOLICITACAO OS left outer join (select  OSO.NRO_SOLICITACAO
                                                                               ,OSO.CONTATO
                                                                               ,OSO.REVENDA
                                                                               ,OSO.EMPRESA
                                                                               ,SUM((OSO.VAL_SERVICO * OSO.QUANTIDADE) - coalesce(OSO.VAL_DESCONTO, 0)) Valor
                                                                          from  OFI_SERVICO_OS OSO
                                                                    inner join  OFI_SERVICO OSE on (OSO.EMPRESA = OSE.EMPRESA and  OSO.SERVICO = OSE.SERVICO)
                                                                         where  OSO.SITUACAO = 'N'
                                                                      group by  OSO.EMPRESA
                                                                               ,OSO.REVENDA
                                                                               ,OSO.CONTATO
                                                                               ,OSO.NRO_SOLICITACAO) T2 on (     OS.EMPRESA = T2.EMPRESA
                                                                                                             and OS.REVENDA = T2.REVENDA
                                                                                                             and OS.CONTATO = T2.CONTATO
                                                                                                             and OS.NRO_SOLICITACAO = T2.NRO_SOLICITACAO)
                                                       left outer join (select  OPO.NRO_SOLICITACAO
                                                                               ,OPO.CONTATO
                                                                               ,OPO.REVENDA
                                                                               ,OPO.EMPRESA
                                                                               ,SUM((OPO.VAL_UNITARIO * OPO.QUANTIDADE) - coalesce(OPO.VAL_DESCONTO, 0)) Valor
                                                                          from  OFI_PECA_OS OPO
                                                                          where OPO.SITUACAO = 'N'
                                                                          group by  OPO.EMPRESA
                                                                                   ,OPO.REVENDA
                                                                                   ,OPO.CONTATO
                                                                                   ,OPO.NRO_SOLICITACAO) T1 on (     OS.EMPRESA = T1.EMPRESA
                                                                                                                 and OS.REVENDA = T1.REVENDA
                                                                                                                 and OS.CONTATO = T1.CONTATO
                                                                                                                 and OS.NRO_SOLICITACAO = T1.NRO_SOLICITACAO)
                             where OOS.EMPRESA = OA.EMPRESA
                               and OOS.REVENDA = OA.REVENDA
                               and OOS.CONTATO = OA.CONTATO
                               and OA.EMPRESA = FV.EMPRESA
                               and OA.REVENDA = FV.REVENDA
                               and OA.VENDEDOR = FV.VENDEDOR
                               and OOS.EMPRESA = OS.EMPRESA
                               and OOS.REVENDA = OS.REVENDA
                               and OOS.CONTATO = OS.CONTATO
                               and OS.TIPO_SERVICO_OS = '{1}'
                               and OOS.SITUACAO_OS <> 7 ";

            // The optional consultant filter is appended before the date and group-by text below,
            // because grouping must stay last. CNPUtils.AjustaInSelect builds the condition on
            // FV.VENDEDOR from the selection string.
            if (!string.IsNullOrEmpty(request.SelRegistroConsultor))
            {
                sqlBase += @"     and " + CNPUtils.AjustaInSelect("FV.VENDEDOR", request.SelRegistroConsultor) + " ";
            }

            // {0} names the date column of the order, {2} and {3} are the range bounds, and {4} is
            // an extra condition; {1} above is the solicitation type. All of them stay unfilled in
            // this method.
            sqlBase += @"         and OOS.{0} between {2} and {3}
                              and ( {4} )
                         group by FV.VENDEDOR, OS.TIPO_SERVICO, FV.NOME ";

            return DbContext.ObterLista<InfoCheckListStarClassResumoResponse>(GerarUnionSQL(sqlBase, request), null, transaction);
        }
    }
}
