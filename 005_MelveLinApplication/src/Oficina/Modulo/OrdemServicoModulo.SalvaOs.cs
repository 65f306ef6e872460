/*
 * Validates and saves an edit to a service order (O.S.) and returns screen-control flags plus
 * alert and success messages. SalvaOs loads the branch's workshop parameters, the stored order and
 * the stored attendance, then checks the request against them, throwing BeltaroException on any
 * rule it breaks. Next it adjusts franchise, prism, debit-department and aggregate fields on the
 * request itself, and recalculates periodic maintenance when the mileage changed. Only then does
 * it persist the order, the attendance, the customer contact and, for "SCA", the driver record.
 * The local function EncerrarOs runs only when a franchise is removed, and can stop the save with
 * a confirmation question that the client answers in a second request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Application.Geral;
using MelveLin.Contabilidade.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Seguranca.Modulo;
using MelveLin.Fabrica.Valvivia.Modulo;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.ObreBex.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        public SalvaOsResult SalvaOs(SalvaOsRequest request)
        {
            // ControleTela is created up front so the early return in the homologation branch
            // still hands back a non-null control object, with every flag at its default.
            var result = new SalvaOsResult()
            {
                ControleTela = new ControleCamposVisiveisSalvarModel()
            };
            // These three module instances are reused across the method; the revenda module is
            // built for the request's company and branch, and its Marca drives every
            // brand-specific branch below.
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            CacContatoModulo cacContatoModulo = new CacContatoModulo();


            // Read once and compared against literal codes ("SCA", "HYUN", "HYU", "HOND",
            // "RALRETOR"), so a brand code outside these skips every brand-specific rule.
            string marca = gerRevendaModulo.Marca;

            // Runs only when the franchise value was cleared while SituacaoFranquia is still 1.
            // Returning true lets the caller reset the situation to 0; returning false makes the
            // caller restore the stored franchise value. It can also throw, either to block the
            // change or to ask for confirmation.
            bool EncerrarOs()
            {
                bool OsNaoPreenchida = false;

                // Service codes 1 or 8 in any of the four service fields block the change; for
                // brand "SCA" the PMS field also blocks on 1, 7 or 8, with a null PMS value read
                // as 0.
                if (new[] { 1, 8 }.Contains(request.DadosOfiOrdemServico.ServicoExterno) ||
                    new[] { 1, 8 }.Contains(request.DadosOfiOrdemServico.ServicoInterno) ||
                    new[] { 1, 8 }.Contains(request.DadosOfiOrdemServico.ServicoRevisao) ||
                    new[] { 1, 8 }.Contains(request.DadosOfiOrdemServico.ServicoGarantia) ||
                    (new[] { 1, 7, 8 }.Contains(request.DadosOfiOrdemServico.ServicoPmsScania ?? 0) && marca == "SCA"))
                {
                    throw new BeltaroException("Não é possível alterar o departamento de uma ordem de serviço no frente de caixa ou com nota fiscal emitida.", null, 412);
                }


                // Any parts-request item found for this order makes the function return true
                // straight away, without asking for confirmation or closing anything.
                var listaRequisicaoPecasItemNroOs = new OfiPecaOSModulo().RetornaQuantidadeItemNroOs(request.Empresa, request.Revenda, request.NroOs);

                bool CondicaoPecaEstoqueNaoSaida = false;
                if (listaRequisicaoPecasItemNroOs.IsAny())
                {
                    CondicaoPecaEstoqueNaoSaida = true;
                }
                // A service without an invoice on this order also ends the function with true,
                // before the confirmation step.
                if ((new OfiServicoOSModulo()).ExisteServicoSemNf(request.Empresa, request.Revenda, request.NroOs))
                {
                    OsNaoPreenchida = true;
                }

                if (CondicaoPecaEstoqueNaoSaida || OsNaoPreenchida)
                {
                    return true;
                }

                // The boolean this returns is not used here, so the call has no effect on which
                // path the function takes.
                VerificaUsoFranquia(request.DadosConsultaPecasOS, request.DadosConsultaServicoOS);

                // Confirmation round trip: with no answer in the request, the exception carries a
                // Yes/No dialog and code 208, so the save stops and the client must resend with
                // PerguntaConfirmarFechamento filled in.
                if (string.IsNullOrEmpty(request.PerguntaConfirmarFechamento))
                {
                    var dialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma fechamento da O.S.?");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmation);
                }
                else if (request.PerguntaConfirmarFechamento == "S")
                {
                    // Only the answer "S" closes the order, inside its own transaction: commit and
                    // true when FechamentoOs succeeds, rollback and false otherwise. Any other
                    // answer falls through to false.
                    var tran = DbContext.IniciaTransacao();
                    if (FechamentoOs(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS, tran))
                    {
                        DbContext.CommitTransaction(tran);
                        return true;
                    }
                    else
                    {
                        DbContext.RollbackTransaction(tran);
                        return false;
                    }
                }
                return false;
            }

            // Parameters and the stored order and attendance are loaded before any check, because
            // the rules below compare the incoming values against these originals. Contato is
            // converted to Int64 for the attendance lookup.
            OfiParametroCompletoModel ofiParametro = new OfiParametroModulo().ObterRegistroOfiParametro(request.Empresa, request.Revenda);

            OfiOrdemServicoModel OfiOrdemServicoOriginal = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);

            OfiAtendimentoAux ofiAtendimentoOriginal = ofiOrdemServicoModulo.ObterOfiAtendimentoAux(request.Empresa, request.Revenda, Convert.ToInt64(request.Contato));

            // Under the MyLorneren setting, an order flagged as rework must carry a rework reason.
            if ((new MelveLin.Fabrica.Lorneren.Modulo.HonParametroModulo()).UtilizaMyLorneren(request.Empresa, request.Revenda) &&
                request.DadosOfiOrdemServico.OSRetrabalho == (Char)BeltaroSimNao.Sim &&
                request.DadosOfiOrdemServico.MotivoRetrabalho == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Motivo do Retrabalho"), null, 412);
            }

            if (marca == "HYUN" || marca == "HYU")
            {
                // A null integration setting counts as 0, so only an explicit Sim forces the
                // mileage to be above zero for these two brand codes.
                int integraSapOs = new MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo().ObterIntegraSapOs(request.Empresa, request.Revenda) ?? 0;
                if (integraSapOs == (int)BeltaroSimNao.Sim && request.DadosOfiOrdemServico.Kilometragem <= 0)
                {
                    throw new BeltaroException("Necessário informar Km maior que Zero.", null, 412);
                }

            }

            // Codes 8 or 9 in any service field always block the save. For SituacaoFranquia, 8 or
            // 9 blocks only when the attendance department differs from the stored one, because
            // the parentheses tie the department comparison to that clause alone.
            if (new[] { 8, 9 }.Contains(request.DadosOfiOrdemServico.ServicoExterno) ||
                    new[] { 8, 9 }.Contains(request.DadosOfiOrdemServico.ServicoInterno) ||
                    new[] { 8, 9 }.Contains(request.DadosOfiOrdemServico.ServicoRevisao) ||
                    new[] { 8, 9 }.Contains(request.DadosOfiOrdemServico.ServicoGarantia) ||
                    (new[] { 8, 9 }.Contains(request.DadosOfiOrdemServico.SituacaoFranquia) &&
                    ofiAtendimentoOriginal.Departamento != request.DadosOfiAtendimento.Departamento))
            {
                throw new BeltaroException("Não é possível alterar o departamento de uma ordem de serviço no frente de caixa ou com nota fiscal emitida.", null, 412);
            }

            // With WCD in use, a rework order needs both the origin O.S. and the origin service;
            // either one missing raises error 2385.
            if (request.DadosOfiOrdemServico.OSRetrabalho == (Char)BeltaroSimNao.Sim &&
                new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo().UtilizaWCD(request.Empresa, request.Revenda) &&
                (!request.DadosOfiOrdemServico.OSOrigem.HasValue || ( !request.DadosOfiOrdemServico.ServicoOrigem.HasValue)))
            {
                throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", "O.S de Origem e Serviço de Origem"), null, 412);
            }

            // In homologation with PAF-ECF, VerificaSePodeAlterarOS fills the message through its
            // ref parameter. When editing is refused, the method returns only that alert and
            // persists nothing.
            if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda) && gerRevendaModulo.UsaPAFECF(request.Empresa, request.Revenda))
            {
                string MensagemAlerta = "";
                var BotoesAtivosTela = new ListaBotõesTelaManutencaoOrdemServico();
                var PodeAlterar = ofiOrdemServicoModulo.VerificaSePodeAlterarOS(ref BotoesAtivosTela, ref MensagemAlerta, request.Empresa, request.Revenda, request.NroOs, Convert.ToInt64(request.Contato));
                if (!PodeAlterar)
                {
                    result.MensagemAlerta = MensagemAlerta;
                    return result;
                }
            }
            // From here the screen goes back to view mode: Save and price-policy controls off,
            // Alter on.
            result.ControleTela.BtnSalva = false;
            result.ControleTela.BtnAltera = true;
            result.ControleTela.PoliticaPreco = false;
            result.ControleTela.BtnCalcularPolitica = false;

            // A changed franchise value is refused once the franchise has already been used by the
            // order's parts or services. The stored value is put back and the save continues with
            // an alert.
            if (request.DadosOfiOrdemServico.ValFranquia != OfiOrdemServicoOriginal.ValFranquia &&
                VerificaUsoFranquia(request.DadosConsultaPecasOS, request.DadosConsultaServicoOS))
            {
                result.MensagemAlerta += "O valor da franquia já foi utilizado em uma solicitação.\r\nAlteração não permitida.";
                request.DadosOfiOrdemServico.ValFranquia = OfiOrdemServicoOriginal.ValFranquia;
            }

            // Moving the promised date to now or earlier needs permission 863. With it, the save
            // goes on and QtdAlteracaoDtaPrometida counts one more change; without it, the save
            // fails.
            if (OfiOrdemServicoOriginal.DtaPrometida != request.DadosOfiOrdemServico.DtaPrometida &&
                request.DadosOfiOrdemServico.DtaPrometida <= DateTime.Now)
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, 863))
                {
                    throw new BeltaroException("Hora prometida inferior ao horário atual!", null, 412);
                }
                else
                {
                    request.DadosOfiOrdemServico.QtdAlteracaoDtaPrometida = request.DadosOfiOrdemServico.QtdAlteracaoDtaPrometida + 1;
                }
            }

            // A new franchise value on an order whose situation is 0 marks the situation as 1; for
            // example ValFranquia 150 with SituacaoFranquia 0 becomes situation 1. When franchise
            // department split is on, the franchise department fields are shown.
            if (request.DadosOfiOrdemServico.ValFranquia > 0 && request.DadosOfiOrdemServico.SituacaoFranquia == 0)
            {
                request.DadosOfiOrdemServico.SituacaoFranquia = 1;

                if (ofiParametro.UtilizaDivisaoDepFranquia == 83)
                {
                    result.ControleTela.DepServicoFranquia = true;
                    result.ControleTela.SerDepPecasFranquia = true;
                    result.ControleTela.DepPecasFranquia = true;
                    result.ControleTela.SerDepPecasFranquia = true;
                    result.ControleTela.TotalFaturado = true;
                    result.ControleTela.DepDebtoPecas = true;
                    result.ControleTela.LimpaDepServicoFranquia = true;
                    result.ControleTela.LimpaDepPecasFranquia = true;
                }

            }
            // The reverse case: a value of 0 with situation 1 tries to remove the franchise
            // through EncerrarOs, which can throw, close the order, or end with the old value
            // restored.
            if (request.DadosOfiOrdemServico.ValFranquia == 0 && request.DadosOfiOrdemServico.SituacaoFranquia == 1)
            {
                if (EncerrarOs() == true)
                {
                    request.DadosOfiOrdemServico.SituacaoFranquia = 0;

                    if (ofiParametro.UtilizaDivisaoDepFranquia == 83)
                    {
                        result.ControleTela.DepServicoFranquia = false;
                        result.ControleTela.SerDepPecasFranquia = false;
                        result.ControleTela.DepPecasFranquia = false;
                        result.ControleTela.SerDepPecasFranquia = false;
                        result.ControleTela.TotalFaturado = false;
                        result.ControleTela.DepDebtoPecas = false;
                        result.ControleTela.LimpaDepServicoFranquia = false;
                        result.ControleTela.LimpaDepPecasFranquia = false;
                    }
                }
                else
                {
                    request.DadosOfiOrdemServico.ValFranquia = OfiOrdemServicoOriginal.ValFranquia;
                }
            }

            //Control Prisma
            if (ofiParametro.UtilizaControlePrisma == 83)
            {
                // The null and whitespace checks run first, so Trim on CorPrisma is reached only
                // with a real color. The duplicate lookup uses the trimmed color against open
                // orders.
                if ((request.DadosOfiOrdemServico.NroPrisma == null || string.IsNullOrWhiteSpace(request.DadosOfiOrdemServico.CorPrisma)))
                {
                    throw new BeltaroException("É obrigatório informar o Número/Cor do Prisma.", null, 412);
                }
                else if (ofiOrdemServicoModulo.PrismaJaUtilizado(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroPrisma, request.DadosOfiOrdemServico.CorPrisma.Trim()))
                {
                    throw new BeltaroException("Número/Cor do Prisma já utilizado em uma O.S. Aberta.", null, 412);
                }
            }

            //Departamento Scania
            if (marca == "SCA")
            {
                // For "SCA" only the debit branch is forced to the current branch, and
                // DepartamentoDebito keeps whatever the request sent.
                request.DadosOfiOrdemServico.RevendaDebito = request.Revenda;
            }
            else if (!string.IsNullOrWhiteSpace(request.RetornoCampos.DepartamentoInterno))
            {
                // DepartamentoInterno is expected as "branch.department"; for example "3.12" sets
                // RevendaDebito 3 and DepartamentoDebito 12. An empty value clears both fields in
                // the else branch.
                string[] refDept = request.RetornoCampos.DepartamentoInterno.Split(".");
                request.DadosOfiOrdemServico.RevendaDebito = refDept[0].ToInt();
                request.DadosOfiOrdemServico.DepartamentoDebito = refDept[1].ToInt();
            }
            else
            {
                request.DadosOfiOrdemServico.RevendaDebito = null;
                request.DadosOfiOrdemServico.DepartamentoDebito = null;
            }

            if (ofiParametro.UtilizaDivisaoDepFranquia == 83)
            {
                // When the screen has a value, it wins and is written to the order. Otherwise the
                // screen field is filled from the attendance, then from the order, and goes back
                // to the client through result.RetornoCampos.
                if (!string.IsNullOrWhiteSpace(request.RetornoCampos.DepServicoFranquia))
                {
                    request.DadosOfiOrdemServico.DepartamentoFranquiaOficina = request.RetornoCampos.DepServicoFranquia.ToInt();
                }
                else if (request.DadosOfiAtendimento.DepartamentoFranquiaOficina != null)
                {
                    request.RetornoCampos.DepServicoFranquia = request.DadosOfiAtendimento.DepartamentoFranquiaOficina.ToString();
                }
                else if (request.DadosOfiOrdemServico.DepartamentoFranquiaOficina != null)
                {
                    request.RetornoCampos.DepServicoFranquia = request.DadosOfiOrdemServico.DepartamentoFranquiaOficina.ToString();
                }

                // The parts franchise department follows the same precedence as the service one:
                // screen value first, then attendance, then order.
                if (!string.IsNullOrWhiteSpace(request.RetornoCampos.DepPecasFranquia))
                {
                    request.DadosOfiOrdemServico.DepartamentoFranquiaPecas = request.RetornoCampos.DepPecasFranquia.ToInt();
                }
                else if (request.DadosOfiAtendimento.DepartamentoFranquiaPecas != null)
                {
                    request.RetornoCampos.DepPecasFranquia = request.DadosOfiAtendimento.DepartamentoFranquiaPecas.ToString();
                }
                else if (request.DadosOfiOrdemServico.DepartamentoFranquiaPecas != null)
                {
                    request.RetornoCampos.DepPecasFranquia = request.DadosOfiOrdemServico.DepartamentoFranquiaPecas.ToString();
                }

            }

            //LORNEREN
            if (marca == "HOND" && gerRevendaModulo.TipoMarca == "M")
            {
                // For Lorneren motorcycles only, the DBM change date is stamped with today's date,
                // without the time.
                request.DadosOfiOrdemServico.DtaAlteracaoDBM = DateTime.Now.Date;
            }

            // TransacaoInterna is cleared first, so only an aggregate save carries the parameter's
            // aggregate transaction. A disaggregate or neither leaves it null.
            request.DadosOfiOrdemServico.TransacaoInterna = null;
            if (request.RetornoCampos.ChkAgregar)
            {
                request.DadosOfiOrdemServico.AgregaDesagrega = 'A';
                request.DadosOfiOrdemServico.TransacaoInterna = ofiParametro.TransacaoOsAgrega;
            }
            else if (request.RetornoCampos.ChkDesagregar)
            {
                request.DadosOfiOrdemServico.AgregaDesagrega = 'D';
            }
            else
            {
                request.DadosOfiOrdemServico.AgregaDesagrega = null;
            }

            // A mileage change recalculates periodic maintenance only when this order counts as
            // the vehicle's latest. The check uses the chassis's orders returned for this emission
            // date.
            if (request.DadosOfiOrdemServico.Kilometragem != OfiOrdemServicoOriginal.Kilometragem)
            {
                Boolean ultimaOsComAtualizacoes = false;
                var OsDataAbertura = ((OfiOrdemServicoModulo)ofiOrdemServicoModulo).ObtemOrdemServicoVeiculo(request.ItemOs.Chassi, request.DadosOfiOrdemServico.DtaEmissao);
                // A single returned order counts as the latest. With several, the loop stops at
                // the first one whose emission date differs. Before that, any order numbered at or
                // below this one makes it the latest; for example orders 498 and 500 on the same
                // date, while saving 500, give true. An empty list skips the recalculation.
                if (OsDataAbertura.Count == 1)
                {
                    ultimaOsComAtualizacoes = true;
                }
                else if (OsDataAbertura.Count > 0)
                {
                    foreach (var OsVeiculo in OsDataAbertura)
                    {
                        if (DateTime.Compare(request.DadosOfiOrdemServico.DtaEmissao, OsVeiculo.DtaEmissao) != 0) break;


                        if (OsVeiculo.NroOs <= request.DadosOfiOrdemServico.NroOS)
                        {
                            ultimaOsComAtualizacoes = true;
                            break;
                        }
                    }
                }
                if (ultimaOsComAtualizacoes)
                {
                    // The recalculation runs through the module's DbContext with the new mileage
                    // for the chassis.
                    var transacionada = new MelveLin.Veiculo.CicloVida.CalculaPeriodicoTransacionada(DbContext);
                    transacionada.CalculaPeriodicos(request.Empresa, request.Revenda, request.ItemOs.Chassi, request.DadosOfiOrdemServico.Kilometragem);
                }
            }

            // When the parameter is set, a change to either the promised date or the planned
            // service start needs InfoMotivoAlteracao. This check comes after the mileage
            // recalculation above has already run.
            if (((OfiOrdemServicoOriginal.DtaPrometida != request.DadosOfiOrdemServico.DtaPrometida)
                || (OfiOrdemServicoOriginal.DtaPrevistaIniServico != request.DadosOfiOrdemServico.DtaPrevistaIniServico))
                && ofiParametro.MotivoDtaPrometida == 83 && string.IsNullOrEmpty(request.InfoMotivoAlteracao))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Motivo"), null, 412);
            }


            // For "RALRETOR" the brand-specific warranty and diagnosis controls are returned
            // disabled, back in view mode.
            if (marca == "RALRETOR")
            {
                result.ControleTela.LANRERIATipoGarantia = false;
                result.ControleTela.FCAMOPrincipal = false;
                result.ControleTela.LANRERIABtnMOPrincipal = false;
                result.ControleTela.LANRERIALocalInconv = false;
                result.ControleTela.LANRERIASubsMotor = false;
                result.ControleTela.LANRERIADiagnostico = false;
                result.ControleTela.LANRERIACompReg = false;
                result.ControleTela.LANRERIARespCompDiag = false;
                result.ControleTela.LANRERIADtaAcompanhamento = false;
                result.ControleTela.LANRERIAFabComunic = false;
                result.ControleTela.LANRERIARespFabComunic = false;
                result.ControleTela.LANRERIADtaFabComunic = false;
            }

            // The simplified order update writes the request's order fields, including every
            // adjustment made above. SalvaOrdemServico follows with the contact, customer (null
            // becomes 0), mileage, turnover count (null becomes 0), chassis and delivered flag.
            ofiOrdemServicoModulo.AtualizaOrdemServicoSimplificado(request.DadosOfiOrdemServico);
            this.SalvaOrdemServico(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS, request.DadosOfiOrdemServico.Contato,
                                   request.ItemOs.CodigoCliente ?? 0, request.DadosOfiOrdemServico.Kilometragem, request.DadosOfiOrdemServico.NroVirada ?? 0,
                                   request.DadosOfiAtendimento.LevaPecasSubst, request.ItemOs.Chassi, request.RetornoCampos.TextoSgPadrao, request.RetornoCampos.TextoSgPadraoExemplo,
                                   request.DadosOfiOrdemServico.VeiculoEntregue == (int)BeltaroSimNao.Sim);

            char PrecisaTesteRodagem = request.Parametros.TesteRodagem.GetValueOrDefault(false) ? (Char)BeltaroSimNao.Nao : (Char)BeltaroSimNao.Sim;
            char LavarCarro = request.Parametros.LavaCarro.GetValueOrDefault(false) ? (Char)BeltaroSimNao.Nao : (Char)BeltaroSimNao.Sim;
            char VeiculoRebocado = request.Parametros.VeiculoRebocado.GetValueOrDefault(false) ? (Char)BeltaroSimNao.Nao : (Char)BeltaroSimNao.Sim;
            char AgendamentoInspecao = request.Parametros.AgendamentoInspecao.GetValueOrDefault(false) ? (Char)BeltaroSimNao.Nao : (Char)BeltaroSimNao.Sim;
            char OfiDedicadaAtendimentoCampo = request.Parametros.OfiDedicadaAtendimentoCampo.GetValueOrDefault(false) ? (Char)BeltaroSimNao.Nao : (Char)BeltaroSimNao.Sim;

            // A price policy different from the stored attendance appends alert 2649, then writes
            // the new policy, with null sent as 0.
            if (request.DadosOfiAtendimento.PoliticaPreco != ofiAtendimentoOriginal.PoliticaPreco)
            {
                result.MensagemAlerta += $"{Environment.NewLine} [Erro 2649] Política não foi calculada, então a Política não será alterada!";
                this.ofiAtendimentoModulo.AlteraPoliticaPrecoAtendimento(request.Empresa, request.Revenda, request.Contato, request.DadosOfiAtendimento.PoliticaPreco ?? 0);
            }

            // One request updates the attendance's service flags, its price policy and the
            // service-location address fields.
            this.ofiAtendimentoModulo.AtualizarAtendimentoSalvarOs(new AtualizarAtendimentoSalvarOsRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = Convert.ToInt64(request.Contato),
                PrecisaTesteRodagem = PrecisaTesteRodagem,
                LavarCarro = LavarCarro,
                AgendamentoInspecao = AgendamentoInspecao,
                OficDedicadaAtendCampo = OfiDedicadaAtendimentoCampo,
                VeiculoRebocado = VeiculoRebocado,
                PoliticaPreco = request.DadosOfiAtendimento.PoliticaPreco,
                TipoLogLocPrestst = request.DadosOfiAtendimento.TipoVia,
                LogLocPrest = request.DadosOfiAtendimento.Logradouro,
                ComplEndLocPrest = request.DadosOfiAtendimento.Complemento,
                BairroLocPrest = request.DadosOfiAtendimento.Bairro,
                MunLocPrest = request.DadosOfiAtendimento.Municipio,
                SiglaUfLocPrest = request.DadosOfiAtendimento.SiglaUF,
                NumEndLocPrest = request.DadosOfiAtendimento.NumEndLocPrest,
                CepEndLocPrest = request.DadosOfiAtendimento.Cep
            });

            // Radio index 0, 1 or 2 maps to "M", "T" or "N"; any other value, including null,
            // leaves the best period null.
            string melhorPeriodo = null;
            switch (request.RetornoCampos.RadioMelhorPeriodo)
            {
                case 0:
                    melhorPeriodo = "M";
                    break;
                case 1:
                    melhorPeriodo = "T";
                    break;
                case 2:
                    melhorPeriodo = "N";
                    break;
            }

            // Empty phone and area-code strings are stored as null rather than parsed. The
            // best-phone radio index is shifted to start at 1, so null or 0 becomes 1 and 2
            // becomes 3. A missing preferred time is sent as DateTime.MinValue.
            cacContatoModulo.AtualizarContatoSalvaOs(new AtualizarContatoSalvaOsModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = Convert.ToInt64(request.Contato),
                DddTelefone1 = !string.IsNullOrEmpty(request.RetornoCampos.Ddd1) ? request.RetornoCampos.Ddd1.ToInt() : (Int32?)null,
                DddTelefone2 = !string.IsNullOrEmpty(request.RetornoCampos.Ddd2) ? request.RetornoCampos.Ddd2.ToInt() : (Int32?)null,
                DddTelefone3 = !string.IsNullOrEmpty(request.RetornoCampos.Ddd3) ? request.RetornoCampos.Ddd3.ToInt() : (Int32?)null,
                Telefone1 = !string.IsNullOrEmpty(request.RetornoCampos.Telefone1) ? request.RetornoCampos.Telefone1.ToInt() : (Int32?)null,
                Telefone2 = !string.IsNullOrEmpty(request.RetornoCampos.Telefone2) ? request.RetornoCampos.Telefone2.ToInt() : (Int32?)null,
                Telefone3 = !string.IsNullOrEmpty(request.RetornoCampos.Telefone3) ? request.RetornoCampos.Telefone3.ToInt() : (Int32?)null,
                MelhorTelefone = (request.RetornoCampos.RadioMelhorTelefone ?? 0) + 1,
                MelhorHorario = request.RetornoCampos.Horario ?? DateTime.MinValue,
                MelhorPeriodo = melhorPeriodo,
                PessoaContato = request.RetornoCampos.PessoaContato
            });

            // After saving, the contact fields come back disabled so the screen returns to
            // read-only.
            result.ControleTela.MelhorPeriodoHabilitado = false;
            result.ControleTela.HorarioHabilitado = false;
            result.ControleTela.PessoaContatoHabilitado = false;
            result.ControleTela.RadioMelhorTelefoneHabilitado = false;
            result.ControleTela.Ddd1Habilitado = false;
            result.ControleTela.Telefone1Habilitado = false;
            result.ControleTela.Ddd2Habilitado = false;
            result.ControleTela.Telefone2Habilitado = false;
            result.ControleTela.Ddd3Habilitado = false;
            result.ControleTela.Telefone3Habilitado = false;

            // The service reason is saved on the contact only when one was given, parsed to int.
            if (!string.IsNullOrWhiteSpace(request.Parametros.MotivoServico))
            {
                cacContatoModulo.AtualizaMotivoVendaContato(request.Empresa, request.Revenda, request.Contato, request.Parametros.MotivoServico.ToInt());
            }

            if (marca == "SCA")
            {
                // For "SCA" the driver data is validated first. Then the existing driver record
                // for this contact is updated, or a new one is created when none exists.
                fatClienteModulo.ValidaClienteMotorista(request.DadosMotoristaScania);

                if (scaOrdemServicoMotoristaService.ObterRegistroScaOrdemServicoMotorista(request.Empresa, request.Revenda, request.Contato, null) != null)
                    scaOrdemServicoMotoristaService.AlteraRegistroScaOrdemServicoMotorista(request.DadosMotoristaScania);
                else
                    scaOrdemServicoMotoristaService.CriaRegistroScaOrdemServicoMotorista(request.DadosMotoristaScania);
            }
            // Sending RetornoCampos back lets the client see the franchise departments filled in
            // from the attendance or the order. The success message is set only when every step
            // above finished without throwing.
            result.RetornoCampos = request.RetornoCampos;
            result.MensagemSucesso = "O.S salva com sucesso!";
            return result;
        }
    }
}
