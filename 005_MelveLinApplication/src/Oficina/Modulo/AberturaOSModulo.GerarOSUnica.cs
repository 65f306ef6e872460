/*
 * Validates and opens a single workshop service order (OS) from an AberturaOSModel, and returns an
 * AberturaOSResposta holding either the generated OS numbers or a message for the client.
 * GerarOSUnica reads the workshop parameter row once into a dictionary. It uses that row, together
 * with the dealer's brand code, to decide which checks apply. It also writes instance fields of
 * the partial class (GeraNFVeiculoOS, AguardandoAprovacao, AtendimentoRapido, ValorStaticoVeiculo)
 * that other members can read. Blocking problems throw BeltaroException, while soft stops return
 * early with MensagemCliente filled. Questions for the user are asked by rolling back the
 * transaction and throwing a 208 exception that carries a dialog; the answer comes back on
 * model.Perguntas in the next call. Only after every check passes does it call ImprimeOS, run the
 * brand follow-ups and the periodic recalculation, and collect the OS numbers.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Veiculo.CicloVida;
using MelveLin.Utils.Extensions;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// conexao is the optional transaction passed to almost every query and may be null.
        /// isAutoshop is only forwarded to ImprimeOS. A soft stop returns a response with no OS
        /// numbers, so callers must inspect MensagemCliente and the number fields rather than rely
        /// on an exception.
        /// </summary>
        public AberturaOSResposta GerarOSUnica(AberturaOSModel model, DbTransaction conexao = null, bool isAutoshop = false)
        {
            // These are the answers to the confirmation dialogs. When model.Perguntas is null,
            // every answer defaults to "N". The dialogs below are therefore never raised and each
            // question takes its "no" path. When Perguntas exists but a field is empty, the
            // matching block asks the question by throwing.
            var PerguntaAutorizacaoAtendimento = model.Perguntas != null ? model.Perguntas.PerguntaAutorizacaoAtendimento : "N";
            var PerguntaMecanicoUsuario = model.Perguntas != null ? model.Perguntas.PerguntaMecanicoUsuario : "N";
            var PerguntaVerificaGeralNFVei = model.Perguntas != null ? model.Perguntas.PerguntaVerificaGeralNFVei : "N";
            var PerguntaLiberadoContratoManutencao = model.Perguntas != null ? model.Perguntas.PerguntaLiberadoContratoManutencao : "N";
            var PerguntaGeraContato = model.Perguntas != null ? model.Perguntas.PerguntaGeraContato : "N";
            // Instâncias
            AberturaOSResposta respostaOSUnica = new AberturaOSResposta();
            // gerRevenda.Marca is compared below against fixed brand codes by exact string
            // equality, so each brand-specific block runs only for its exact code.
            GerRevendaModulo gerRevenda = new GerRevendaModulo(model.Empresa, model.Revenda);
            // Loads the whole OFI_PARAMETRO row for the company and dealer. The :Empresa and
            // :Revenda parameters are taken from the model's properties of the same name, and
            // parser is then read by column name throughout the method.
            String sqlParametro = " select * " +
                                  " from OFI_PARAMETRO " +
                                  " where EMPRESA = :Empresa and " +
                                  "       REVENDA = :Revenda"
            ;
            // Parametros
            IDictionary<string, object> parser = base.DbContext.ToDictionary(sqlParametro, model, conexao);
            GeraNFVeiculoOS = ValidaGeraNFVeiculoOS(new FatClienteModulo().ObterClienteSimplificado(model.Cliente), parser, new FatClienteModulo().PjContribuinte(model.Cliente, null));
            var grupoOS = base.DbContext.ExecuteScalar<int?>("select CATEGORIA_OS_BALCAO from GMC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", model, conexao) ?? 0; // Parametro Geral > Categoria OS Balcão
            // Mensagem collects text across helper calls, some through ref parameters. It is
            // either returned early as the client message or appended to the response at the end.
            String Mensagem = "";
            // These are instance fields, so they are reset on every call so that no value from a
            // previous call is carried over.
            AguardandoAprovacao = false;
            AtendimentoRapido = false;
            GeraNFVeiculoOS = VerificaSeGeraNFVeiculoOS(model.Empresa, model.Revenda, model.Contato, GeraNFVeiculoOS, parser);
            // The permission check for function 539 runs before any brand-specific event insert or
            // approval write below.
            if (!this.funcoesGerais.PermissaoFuncao(model.UsuarioLogado, 539, conexao))
            {
                throw new BeltaroException("Usuário não possui permissão para executar a função.");
            }

            DevePreencherValorVeiculo(model.Empresa, model.Revenda, model.Cliente, model.ValorVeiculo);

            // For this brand code, when the D-check integration parameter is Sim, an event of type
            // "IOS" is inserted for the contact. This happens before the remaining validations
            // run.
            if (gerRevenda.Marca == "TOYO" && new MelveLin.Fabrica.Selrozo.Modulos.ToyParametroModulo().ObterIntegraDcheck(model.Empresa, model.Revenda) == (int)IntegraDcheck.Sim)
            {
                new MelveLin.Fabrica.Selrozo.Modulos.ToyEventoModulo().InserirToyEventoDCheck(model.Empresa, model.Revenda, model.Contato, "IOS");
            }

            // For this brand code, the request is rejected with 412 when a service is marked with
            // rework type "S" but the OS rework flag is not "S".
            if (gerRevenda.Marca == "RENNOTIA" && model.RetrabalhoTipoServico == "S" && model.Retrabalho != "S")
            {
                throw new BeltaroException("A opção de Retrabalho deve ser marcada quando existe serviço com retrabalho", null, 412);
            }

            // When this setting is on, an OS marked as rework must carry a rework reason. The text
            // returned by VerificaDadosMyLorneren then replaces Mensagem; it is not appended.
            if (UtilizaMyLorneren(model.Empresa, model.Revenda, conexao))
            {
                if(model.Retrabalho == "S" && string.IsNullOrEmpty(model.MotivoRetrabalhoMH))
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Motivo do Retrabalho"));
                }
                Mensagem = VerificaDadosMyLorneren(model.Empresa, model.Modelo, model.Cliente, conexao);
            }

            // With prism control on, both number and color are required, and whitespace-only
            // values count as missing. They are trimmed before the check against open OSs.
            if (parser["UTILIZA_CONTROLE_PRISMA"]?.ToString() == "S")
            {
                if (string.IsNullOrWhiteSpace(model.NroPrisma) || string.IsNullOrWhiteSpace(model.CorPrisma))
                    throw new BeltaroException("É obrigatório informar o Número/Cor do Prisma.");
                if (this.PrismaJaUtilizado(model.Empresa, model.Revenda, model.NroPrisma.Trim(), model.CorPrisma.Trim(), conexao))
                    throw new BeltaroException("Número/Cor do Prisma já utilizado em uma O.S. Aberta.");
            }

            if (AtendimentoRapido)
            {
                var grupoMecanico = moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, conexao);
                if ((grupoMecanico ?? 0) == 0)
                    throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.");
            }

            // Foreign clients skip the CPF/CNPJ check. For all other clients, a true result from
            // VerificaCnpjCpf ends the call without an OS, returning the text it wrote into
            // Mensagem through ref.
            if (moduloFatCliente.DictionaryFatCliente(model.Cliente, conexao)["CLIENTE_ESTRANGEIRO"]?.ToString() != "S" && this.VerificaCnpjCpf(model.Empresa, model.Revenda, model.Cliente, ref Mensagem, conexao))
            {
                respostaOSUnica.MensagemCliente = Mensagem;
                return respostaOSUnica;
            }

            // When the promised date/time is mandatory, a null date or a null hour alone is enough
            // to throw.
            if (parser["OBRIGAR_DTPROMETIDA_OS"]?.ToString() == "S")
            {
                if (!model.DataConclusao.HasValue || !model.HoraConclusao.HasValue)
                {
                    throw new BeltaroException("[Erro 2592] É necessário informar Data/Hora prometida devido a marcação do parâmetro [Obrigar preenchimento da Data/Hora Prometida no Atendimento da Oficina] em Oficina - Parâmetros - Módulo, aba [O.S], subaba [Geral].");
                }
            }

            // The checklist at opening applies only when a service type is configured and the
            // contact has at least one solicitation of that type whose situation is not 8. In that
            // case the default receipt checklist must be set in the parameters. The response is
            // then flagged so the client opens the checklist screen, and processing continues.
            if (parser["CHECKLIST_ABERTURA_OS"]?.ToString() == "S")
            {
                if (!string.IsNullOrEmpty(parser["TIPO_SERV_ABRIR_OS"]?.ToString()))
                {
                    sqlParametro = "select count(OSO.TIPO_SERVICO) TOT_SERVICO from OFI_SOLICITACAO OSO " +
                        " where " +
                        "    OSO.EMPRESA = :empresa and " +
                        "    OSO.REVENDA = :revenda and " +
                        "    OSO.CONTATO = :contato and " +
                        "    OSO.SITUACAO <> 8 and " +
                        "    OSO.TIPO_SERVICO IN ( :tipoServico)";

                    var verificaSeExisneTipoServico = base.DbContext.ToDictionary(sqlParametro, new
                    {
                        empresa = model.Empresa,
                        revenda = model.Revenda,
                        contato = model.Contato,
                        tipoServico = parser["TIPO_SERV_ABRIR_OS"]?.ToString()
                    }, conexao);
                    // The count comes back as an object, is converted through its string form to
                    // Int16, and any value above zero enables the checklist.
                    if ((verificaSeExisneTipoServico != null) && (Convert.ToInt16(verificaSeExisneTipoServico["TOT_SERVICO"].ToString()) > 0))
                    {
                        sqlParametro = "Select LISTA_PADRAO_RECEBIMENTO from OFI_PARAMETRO " +
                            " where " +
                            "    EMPRESA = :Empresa and " +
                            "    REVENDA = :Revenda";

                        var parametrosRecebimento = base.DbContext.ToDictionary(sqlParametro, model, conexao);
                        if (parametrosRecebimento != null)
                        {
                            if (string.IsNullOrEmpty(parametrosRecebimento["LISTA_PADRAO_RECEBIMENTO"]?.ToString()))
                            {
                                throw new BeltaroException("Check List padrão de recebimento de veículos não informado na tela de parâmetros.");
                            }
                        }

                        respostaOSUnica.TelaCheckListVeiculo = true;
                        respostaOSUnica.CheckListVeiculoCodContato = model.Contato;
                    }
                }
            }

            if (GeraNFVeiculoOS == "O")
                this.PerguntaGerarNotaFiscalEntradaVeiculo(model);

            //Verifica se tem numeração de NF para Gerar NF Vei
            if (GeraNFVeiculoOS != "" && GeraNFVeiculoOS != "N")
                this.VerificaGeraNFVei(model.Cliente, ref conexao, PerguntaVerificaGeralNFVei);

            // ValorStaticoVeiculo gets the numeric value of ValorVeiculo, otherwise 0. For example
            // "1500" gives 1500.0, while null, empty or "abc" give 0.
            if (!string.IsNullOrEmpty(model.ValorVeiculo) && model.ValorVeiculo.IsNumber())
                ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();
            else
                ValorStaticoVeiculo = 0;

            if ((GeraNFVeiculoOS == "S") || (GeraNFVeiculoOS == "R") || (GeraNFVeiculoOS == "O"))
            {
                if (!DigitaDesLivre)
                {
                    if (model.ValorVeiculo.IsNumber())
                        ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();
                    else
                        ValorStaticoVeiculo = 0;

                    if (ValorStaticoVeiculo.IsEqual(0))
                    {
                        Mensagem += "\nÉ preciso informar o valor simbólico do veículo, para gerar a nota fiscal de Entrada/Saída do veículo na oficina!";
                        respostaOSUnica.MensagemCliente = Mensagem;
                        return respostaOSUnica;
                    }

                    if (GeraNFVeiculoOS == "O")
                        this.PerguntaGerarNotaFiscalEntradaVeiculo(model);

                    OfiFichaSeguimentoModulo Ficha = new OfiFichaSeguimentoModulo();
                    // The vehicle's follow-up record for this chassis must have its EAN GTIN codes
                    // before the entry/exit invoice can be generated.
                    if (!Ficha.VerificaGeraEANGTIN(model.Chassi))
                    {
                        throw new BeltaroException("Informar o Código EAN GTIN e Código EAN Trib. GTIN da Ficha de Seguimento.", null, 412);
                    }
                }
            }

            // Mode "C" checks the vehicle value whatever DigitaDesLivre holds, and a zero value is
            // a hard error.
            if (GeraNFVeiculoOS == "C")
            {
                if (model.ValorVeiculo.IsNumber())
                    ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();
                else
                    ValorStaticoVeiculo = 0;

                if (ValorStaticoVeiculo.IsEqual(0))
                {
                    throw new BeltaroException("É preciso informar o valor simbólico do veículo, para gerar a nota fiscal de Entrada/Saída do veículo na oficina!", null, 412);
                }
            }


            //Verifica se Km Já foi cadastrado 
            if (!VerificaKm(model.Empresa, model.Revenda, model.Contato, model.Kilometragem, model.NroVirada, model.Chassi, conexao))
            {
                // VerificaKm returned false, so the call returns with whatever Mensagem holds at
                // this point and no OS is opened.
                respostaOSUnica.MensagemCliente = Mensagem;
                return respostaOSUnica; //A quilometragem digitada é menor que a última registrada no sistema. Verifique.
            }
            // For this brand code, the km is also checked against the client's service package;
            // that method reports any problem itself.
            if (gerRevenda.Marca == "RENA")
            {
                this.VerificaKmPacoteRenault(model.Empresa, model.Revenda, model.Cliente, model.Contato, model.Kilometragem, conexao);
            }

            // The condition matches either of the two brand codes, and only when SAP OS
            // integration is Sim for the dealer.
            if ((gerRevenda.Marca == "HYUN" || gerRevenda.Marca == "HYU") && 
                new MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo().ObterIntegraSapOs(model.Empresa, model.Revenda) == (int)IntegraSapOs.Sim)
            {
                // Kilometragem is converted with ToDecimal, so "0" or a negative value throws 412.
                if (model.Kilometragem.ToDecimal() <= 0)
                {
                    throw new BeltaroException("Necessário informar Km maior que Zero.", null, 412);
                }
            }

            // atendimentoOrc supplies CLIENTE_FATURAMENTO, the billing client. The credit check
            // below uses this client, not model.Cliente.
            IDictionary<string, object> atendimentoOrc = this.DictionaryConAtendimentoOrc(model.Empresa, model.Revenda, model.Cliente, model.Contato, conexao);
            if (parser["BLOQUEAR_CLIENTE_CAD_APROVADO"]?.ToString() == "S")
            {
                sqlParametro = "Select SITUACAO_CREDITO from FAT_CLIENTE where CLIENTE = :cliente";

                String sitCreditoCliente = base.DbContext.ExecuteScalar<string>(sqlParametro, new { cliente = Convert.ToInt32(atendimentoOrc["CLIENTE_FATURAMENTO"]?.ToString()) }, conexao);
                // Only a non-empty credit situation other than "1" starts the approval flow. A
                // null or empty situation lets the OS proceed.
                if (!string.IsNullOrEmpty(sitCreditoCliente) && sitCreditoCliente != "1")
                {
                    //'SE CLIENTE FLP TIVER SEM CADASTRO APROVADO, PERMITE O USUÁRIO
                    //'QUE TEHM A FUNÇÃO 143 DMS, USAR A FUNÇÃO SEM PRECISAR DA SENHA.
                    if (!this.funcoesGeraisOficina.SolicitacaoAprovada(model.Empresa, model.Revenda, model.Contato, 143, model.UsuarioLogado, ref AguardandoAprovacao, 0, 0, 0, 0, true, ref Mensagem, conexao))
                    {
                        // SolicitacaoAprovada sets AguardandoAprovacao through ref. While a
                        // request is still pending, the transaction is rolled back and Mensagem is
                        // shown in an OK dialog through a 208 exception.
                        if (AguardandoAprovacao)
                        {
                            conexao?.Rollback();
                            BeltaroDialogConfirmationModel configuracaoDialogo = ConfiguracoesComunsDeDialogo.DialogoOk(Mensagem);
                            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configuracaoDialogo);
                        }

                        // A user holding function 143 approves their own access. A GER_APROVACAO
                        // row is written inside the current transaction with that user as both
                        // requester and approver and APROVADO "S", and the method goes on.
                        if (this.funcoesGerais.PermissaoFuncao(model.UsuarioLogado, 143, conexao))
                        {
                            String SQL = "Insert into GER_APROVACAO " +
                                        "        (EMPRESA, " +
                                        "         REVENDA, " +
                                        "         APROVACAO, " +
                                        "         CONTATO, " +
                                        "         FUNCAO , " +
                                        "         TIPO_OPERACAO, " +
                                        "         USUARIO_SOLIC, " +
                                        "         USUARIO_APROV, " +
                                        "         APROVADO, " +
                                        "         PER_SOLICITADO," +
                                        "         PER_APROVADO, " +
                                        "         VAL_SOLICITADO, " +
                                        "         VAL_APROVADO, " +
                                        "         OBS_IDA,  " +
                                        "         OBS_VOLTA," +
                                        "         DTA_INCLUSAO) " +
                                        "values (:empresa, " +
                                        "        :revenda, " +
                                        "        :aprovacao, " +
                                        "        :contato, " +
                                        "        :funcao, " +
                                        "        :tipoOperacao, " +
                                        "        :usuarioSolic, " +
                                        "        :usuarioAprov, " +
                                        "        :aprovado, " +
                                        "        :perSolicitado, " +
                                        "        :perAprovado, " +
                                        "        :valSolicitado, " +
                                        "        :valAprovado, " +
                                        "        :ObsIDA, " +
                                        "        :ObsVolta," +
                                        "        :DtaInclusao)";

                            // The APROVACAO key comes from the GER_NUMERADOR sequence for this
                            // company and dealer. All percentage and value fields are written as
                            // zero.
                            base.DbContext.Execute(SQL, new
                            {
                                empresa = model.Empresa,
                                revenda = model.Revenda,
                                aprovacao = this.funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "APROVACAO", "GER_APROVACAO", conexao),
                                contato = model.Contato,
                                funcao = 143,
                                tipoOperacao = "O",
                                usuarioSolic = model.UsuarioLogado,
                                usuarioAprov = model.UsuarioLogado,
                                aprovado = "S",
                                perSolicitado = 0,
                                perAprovado = 0,
                                valSolicitado = 0,
                                valAprovado = 0d,
                                ObsIDA = "Cliente sem cadastro aprovado ",
                                ObsVolta = "",
                                DtaInclusao = this.funcoesGerais.DataHoraBD(conexao)
                            }, conexao);
                        }
                        else
                        {
                            // A user without function 143 is first asked whether to request
                            // authorization. The answer returns in PerguntaAutorizacaoAtendimento
                            // on the next call.
                            if (String.IsNullOrEmpty(PerguntaAutorizacaoAtendimento))
                            {
                                conexao?.Rollback();
                                var configuracaoDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitar autorização para o atendimento? ", null, null, null, null, null, "PerguntaAutorizacaoAtendimento");
                                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configuracaoDialogo);
                            }
                            else
                            {
                                // With "S", the transaction is rolled back before the request is
                                // written. The row omits APROVADO, and the approver is the user's
                                // manager, or 0 when none is found.
                                if (PerguntaAutorizacaoAtendimento == "S")
                                {
                                    conexao?.Rollback();

                                    String SQL = "Insert into GER_APROVACAO " +
                                                  "        (EMPRESA, " +
                                                  "         REVENDA, " +
                                                  "         APROVACAO, " +
                                                  "         CONTATO, " +
                                                  "         FUNCAO , " +
                                                  "         TIPO_OPERACAO, " +
                                                  "         USUARIO_SOLIC, " +
                                                  "         USUARIO_APROV, " +
                                                  "         PER_SOLICITADO," +
                                                  "         PER_APROVADO, " +
                                                  "         VAL_SOLICITADO, " +
                                                  "         VAL_APROVADO, " +
                                                  "         OBS_IDA,  " +
                                                  "         OBS_VOLTA," +
                                                  "         DTA_INCLUSAO) " +
                                    "      values (:empresa, " +
                                    "              :revenda, " +
                                    "              :aprovacao, " +
                                    "              :contato, " +
                                    "              :funcao, " +
                                    "              :tipoOperacao, " +
                                    "              :usuarioSolic, " +
                                    "              :usuarioAprov, " +
                                    "              :perSolicitado, " +
                                    "              :perAprovado, " +
                                    "              :valSolicitado, " +
                                    "              :valAprovado, " +
                                    "              :ObsIDA, " +
                                    "              :ObsVolta," +
                                    "              :DtaInclusao)";

                                    // The insert, the numerator lookup and the database date all
                                    // receive null instead of conexao, so none of them uses the
                                    // transaction just rolled back.
                                    base.DbContext.Execute(SQL, new
                                    {
                                        empresa = model.Empresa,
                                        revenda = model.Revenda,
                                        aprovacao = this.funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "APROVACAO", "GER_APROVACAO", null),
                                        contato = model.Contato,
                                        funcao = 143,
                                        tipoOperacao = "O",
                                        usuarioSolic = model.UsuarioLogado,
                                        usuarioAprov = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaGerenteUsuario(model.UsuarioLogado) ?? 0,
                                        perSolicitado = 0,
                                        perAprovado = 0,
                                        valSolicitado = 0,
                                        valAprovado = 0d,
                                        ObsIDA = "Cliente sem cadastro aprovado ",
                                        ObsVolta = "",
                                        DtaInclusao = this.funcoesGerais.DataHoraBD(null)
                                    }, null);

                                    // SolicitacaoAprovada is called again to fill Mensagem with
                                    // the status of the request just created. That text is then
                                    // shown in an OK dialog, and the call stops with 208.
                                    this.funcoesGeraisOficina.SolicitacaoAprovada(model.Empresa, model.Revenda, model.Contato, 143, model.UsuarioLogado, ref AguardandoAprovacao, 0, 0, 0, 0, true, ref Mensagem, null);
                                    BeltaroDialogConfirmationModel configuracaoDialogo = ConfiguracoesComunsDeDialogo.DialogoOk(Mensagem);
                                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configuracaoDialogo);
                                }
                                else
                                {
                                    // Any answer other than "S", including the default "N" when
                                    // Perguntas is null, ends as a soft stop without an OS.
                                    Mensagem += "\n" + "Cliente com problema de crédito/cadastro não aprovado em seu cadastro. Usuário sem a função 143.";
                                    respostaOSUnica.MensagemCliente = Mensagem;
                                    return respostaOSUnica;
                                }
                            }
                        }
                    }
                }
            }

            // For these two brand codes, a false result from LiberaNumeracaoOS means the OS number
            // range is exhausted, and opening is refused.
            if (gerRevenda.Marca == "FORD" && !LiberaNumeracaoOS(model.Empresa, model.Revenda, model.Contato, 1, model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, ref Mensagem, conexao))
            {
                throw new BeltaroException("Numeração de O.S chegou ao final. Acesse os parâmetros do Fabrica{0} e incremente o primeiro dígito do número de O.S.");
            }
            if (gerRevenda.Marca == "VW" && !LiberaNumeracaoOS(model.Empresa, model.Revenda, model.Contato, 1, model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, ref Mensagem, conexao))
            {
                throw new BeltaroException("Numeração de O.S chegou ao final. Acesse os parâmetros do Fabrica{0} e incremente o primeiro dígito do número de O.S.");
            }

            // In warranty categories other than the installed-parts category, the chassis is
            // rejected only when its third character is not "G" and its first two characters match
            // none of the listed prefixes. For example "9BG…" passes because of the third
            // character, while "9BW…" throws. Substring needs a chassis of at least three
            // characters.
            if (gerRevenda.Marca == "GM" && this.funcoesGeraisOficina.LiberadoGWM(model.Empresa, model.Revenda, conexao))
            {
                if (!string.IsNullOrWhiteSpace(model.CategoriaOSGar) && model.CategoriaOSGar != model.CategOSPecasInstalGM)
                {
                    if (model.Chassi.Substring(2, 1) != "G" && model.Chassi.Substring(0, 2) != "3G" && model.Chassi.Substring(0, 2) != "2G" && model.Chassi.Substring(0, 2) != "6G" && model.Chassi.Substring(0, 2) != "1G" && model.Chassi.Substring(0, 2) != "KL")
                    {
                        throw new BeltaroException("Categoria utilizada em O.S. de Garantia não liberada para veículos não GM.");
                    }
                }

                // For the regular category, the same chassis rule applies only when the contact
                // already has a service of type "G".
                if (!string.IsNullOrWhiteSpace(model.CategoriaOS) && model.CategoriaOS != model.CategOSPecasInstalGM)
                {
                    if (this.ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "G", model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao))
                    {
                        if (model.Chassi.Substring(2, 1) != "G" && model.Chassi.Substring(0, 2) != "3G" && model.Chassi.Substring(0, 2) != "2G" && model.Chassi.Substring(0, 2) != "6G" && model.Chassi.Substring(0, 2) != "1G" && model.Chassi.Substring(0, 2) != "KL")
                        {
                            throw new BeltaroException("Categoria utilizada em O.S. de Garantia não liberada para veículos não GM.");
                        }
                    }
                }
            }

            // When VerificaFamilia is true for the chassis under this brand code, the reason field
            // for this OS type becomes mandatory.
            if (gerRevenda.Marca == "FORD" && VerificaFamilia(model.Empresa, model.Chassi, conexao) && string.IsNullOrEmpty(model.MotivoOSFordCam))
            {
                throw new BeltaroException("Campo Motivo (O.S. Caminhões Ford) não informado.");
            }

            // With product CMM enabled and a maintenance contract for the chassis, the user is
            // asked whether to continue. "N" is a soft stop, and "S" goes on.
            if (ChaveMelveLinModulo.ProdutoLiberado(model.Empresa, "CMM", false) && this.funcoesGeraisOficina.TemContratoManutencao(model.Empresa, model.Revenda, model.Chassi, conexao))
            {
                if (String.IsNullOrEmpty(PerguntaLiberadoContratoManutencao))
                {
                    conexao?.Rollback();
                    var configuracaoDialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Este veículo possui contrato de manutenção. Deseja continuar?", null, null, null, null, null, "PerguntaLiberadoContratoManutencao");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", configuracaoDialogo);
                }
                else if (PerguntaLiberadoContratoManutencao == "N")
                {
                    respostaOSUnica.MensagemCliente = Mensagem;
                    return respostaOSUnica;
                }
            }

            // When the OS uses the counter category read into grupoOS, the method goes through
            // each solicitation of type "G" and rewrites VAL_UNITARIO on its requested parts. The
            // price is the counter warranty price found for the ITEM_ESTOQUE of the part row read
            // just before.
            if (gerRevenda.Marca == "GM" && this.funcoesGeraisOficina.LiberadoGWM(model.Empresa, model.Revenda, conexao) && !string.IsNullOrWhiteSpace(model.CategoriaOS) && model.CategoriaOS.ToInt() == grupoOS)
            {
                var solicitacoes = moduloOfiSolicitacao.ListDictionaryOfiSolicitacao(model.Empresa, model.Revenda, model.Contato, conexao);
                foreach (IDictionary<string, object> solicitacao in solicitacoes)
                {
                    IDictionary<string, object> pecas = base.DbContext.ToDictionary("select * from OFI_PECA_SOLICITADA where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = :nroSolicitacao", new
                    {
                        empresa = model.Empresa,
                        revenda = model.Revenda,
                        contato = model.Contato,
                        nroSolicitacao = solicitacao["NRO_SOLICITACAO"]?.ToString()
                    }, conexao);
                    // pecas holds one row, so the price is looked up from that row's item. The
                    // update then applies to every part row of the solicitation.
                    if (solicitacao["TIPO_SERVICO_OS"]?.ToString() == "G")
                    {
                        string updateTabelaPrecos = "update OFI_PECA_SOLICITADA set VAL_UNITARIO = :valor where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = :nroSolicitacao";
                        base.DbContext.Execute(updateTabelaPrecos, new
                        {
                            valor = funcoesGeraisOficina.BuscaPrecoGarantiaBalcao(model.Empresa, pecas["ITEM_ESTOQUE"].ToString().ToInt(), conexao),
                            empresa = model.Empresa,
                            revenda = model.Revenda,
                            contato = model.Contato,
                            nroSolicitacao = solicitacao["NRO_SOLICITACAO"]?.ToString()
                        }, conexao);
                    }
                }
            }

            //Imprime O.S.
            this.ImprimeOS(model, ref conexao, ref respostaOSUnica, 1, PerguntaMecanicoUsuario, PerguntaGeraContato, isAutoshop);

            // This runs only when ImprimeOS left a positive NroOS in the response, and it forwards
            // the user's stored answer to the external send.
            if (gerRevenda.Marca == "RENNOTIA" && respostaOSUnica.NroOS.ToInt() > 0)
            {
                //Envia OS para Xentry
                this.EnviarOsXentry(model.Empresa, model.Revenda, model.UsuarioLogado, model.Modelo, model.NroOS.ToInt(), model.Contato, model?.Perguntas?.PerguntaXentry);
            }

            // && binds tighter than ||, so the condition reads as (brand "VW" with TipoMarca "A")
            // or brand "VALVIVIA" with any TipoMarca.
            if (gerRevenda.Marca == "VW" && gerRevenda.TipoMarca == "A" || gerRevenda.Marca == "VALVIVIA")
            {
                this.AtualizarStatusReparoPend(model.Empresa, model.Revenda, model.Contato, conexao);
            }

            // When the online agenda parameter is "S", the change to the contact's appointment is
            // sent after the OS is printed.
            if (gerRevenda.Marca == "RENA" && base.DbContext.ExecuteScalar<string>("SELECT UTILIZA_AGENDA_ONLINE FROM REN_PARAMETRO WHERE EMPRESA =:Empresa and REVENDA = :Revenda", model, conexao) == "S")
            {
                this.EnviaAlteracaoAgendamentoRenault(model.Empresa, model.Revenda, model.Contato);
            }

            // An empty km is stored back on the model as "0". If TryParse then fails, km stays 0;
            // for example "12.500" gives 0.
            if (string.IsNullOrEmpty(model.Kilometragem))
            {
                model.Kilometragem = "0";
            }

            int.TryParse(model.Kilometragem, out var km);

            // Periodic maintenance is recalculated for the chassis at this km, on the same
            // transaction as the rest of the opening.
            var periodico = new CalculaPeriodicoTransacionada(base.DbContext, conexao);
            periodico.CalculaPeriodicos(model.Empresa, model.Revenda, model.Chassi, km);

            var osGerada = false;

            // Any non-empty OS number field marks the OS as created. Only NroOS also records the
            // accessories, and then only items with a Situacao, each translated by RetornaSituacao
            // before the insert.
            if (!string.IsNullOrEmpty(model.NroOS))
            {
                osGerada = true;
                respostaOSUnica.NroOS = model.NroOS;

                OfiAcessorioVeiculoModulo ofiAcessorioVeiculoModulo = new OfiAcessorioVeiculoModulo(this.DbContext);

                string situacao = "";
                // Insere na Tabela de acessorios do veiculo na OS
                foreach (AcessoriosVeiculosModel item in model.AcessoriosVeiculoOs)
                {
                    if (!string.IsNullOrEmpty(item.Situacao))
                    {
                        situacao = RetornaSituacao(item);
                        // Insere na Tabela de acessorios do veiculo na OS
                        ofiAcessorioVeiculoModulo.InsereAcessorioOs(model.Empresa, model.Revenda, model.NroOS.ToInt(), item.AcessorioVeiculo, situacao);
                    }
                }
            }

            // Each of the other number fields (external, warranty, internal, review) is copied to
            // the response independently of the rest.
            if (!string.IsNullOrEmpty(model.NroOSExt))
            {
                osGerada = true;
                respostaOSUnica.NroOSExt = model.NroOSExt;
            }

            if (!string.IsNullOrEmpty(model.NroOSGar))
            {
                osGerada = true;
                respostaOSUnica.NroOSGar = model.NroOSGar;
            }

            if (!string.IsNullOrEmpty(model.NroOSInt))
            {
                osGerada = true;
                respostaOSUnica.NroOSInt = model.NroOSInt;
            }

            if (!string.IsNullOrEmpty(model.NroOSRev))
            {
                osGerada = true;
                respostaOSUnica.NroOSRev = model.NroOSRev;
            }

            // The text is appended rather than assigned because ImprimeOS receives the response by
            // ref and may already have written MensagemCliente.
            respostaOSUnica.MensagemCliente += Mensagem;
            if (osGerada)
            {
                // For example, when only NroOSInt is "45", osGerada is true and the success line
                // follows the accumulated messages.
                respostaOSUnica.MensagemCliente += "\n Ordem de Serviço criada com sucesso!";
            }

            return respostaOSUnica;
        }
    }
}
