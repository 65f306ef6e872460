/*
 * Validates and opens a workshop service order for one contact, then returns the numbers, messages
 * and follow-up flags the caller needs. GerarOSPorTipo reads the answers the user already gave,
 * loads parameters and the dealer brand, and runs brand-specific and parameter-driven checks that
 * either throw BeltaroException or return early with only MensagemCliente. Once every check
 * passes, ImprimeOS does the main work, sharing the ref transaction and response, and follow-up
 * steps then run for the brand and for each order number. Class fields such as GeraNFVeiculoOS,
 * ValorStaticoVeiculo and AguardandoAprovacao carry state between this method and the helpers it
 * calls.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Utils.Extensions;
using System;
using System.Data.Common;
using System.Net;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        #region Metodos Publicos
        /// <summary>
        /// Runs in three phases: validation (throws or returns early), ImprimeOS with the collected
        /// answers, and post-processing of the returned order numbers. Calls that ask the user a
        /// question throw with a dialog, so the client is expected to resubmit the same model with
        /// model.Perguntas filled in.
        /// </summary>
        public AberturaOSResposta GerarOSPorTipo(AberturaOSModel model)
        {
            // An empty authorization answer means the question has not been asked yet. The other
            // answers default to "N" when absent.
            var respostaPerguntaAutorizacaoAtendimento = "";
            var respostaPerguntaMecanicoUsuario = "N";
            var respostaPerguntaGeraNFVeiculo = "N";
            var respostaPerguntaGeraContato = "N";

            // Perguntas is null on the first submission. Empty strings are normalised to the same
            // defaults as a missing object.
            if (model.Perguntas != null)
            {
                respostaPerguntaAutorizacaoAtendimento = string.IsNullOrEmpty(model.Perguntas.PerguntaAutorizacaoAtendimento) ? "" : model.Perguntas.PerguntaAutorizacaoAtendimento;
                respostaPerguntaMecanicoUsuario = string.IsNullOrEmpty(model.Perguntas.PerguntaMecanicoUsuario) ? "N" : model.Perguntas.PerguntaMecanicoUsuario;
                respostaPerguntaGeraNFVeiculo = string.IsNullOrEmpty(model.Perguntas.PerguntaVerificaGeralNFVei) ? "N" : model.Perguntas.PerguntaVerificaGeralNFVei;
                respostaPerguntaGeraContato = string.IsNullOrEmpty(model.Perguntas.PerguntaGeraContato) ? "N" : model.Perguntas.PerguntaGeraContato;
            }

            var resposta = new AberturaOSResposta();
            // Marca from this object drives every brand branch below.
            var revenda = new GerRevendaModulo(model.Empresa, model.Revenda);
            string sSQL, mensagemCliente = "";
            DbTransaction transaction = null;
            // The raw OFI_PARAMETRO row goes only to the invoice helpers. The flags checked later
            // come from dictOfiParametroModulo.
            var dictOfiParametro = DbContext.ToDictionary(@"select * from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", model);
            // The invoice mode is first derived from client data and the raw parameters, then
            // refined for this contact. Its first character later selects the value and EAN
            // checks.
            GeraNFVeiculoOS = ValidaGeraNFVeiculoOS(new FatClienteModulo().ObterClienteSimplificado(model.Cliente), dictOfiParametro, new FatClienteModulo().PjContribuinte(model.Cliente));
            GeraNFVeiculoOS = VerificaSeGeraNFVeiculoOS(model.Empresa, model.Revenda, model.Contato, GeraNFVeiculoOS, dictOfiParametro);
            // Only the "HOND" brand consults UtilizaMyLorneren. For any other brand the flag is
            // false without that call.
            bool utilizaMyLorneren = (revenda.Marca == "HOND" && this.UtilizaMyLorneren(model.Empresa, model.Revenda));
            // The scalar comes back as a string and is converted to int. The only use is the
            // comparison with CategoriaOS in the GM price update further down.
            int sqlCatInternaGM = DbContext.ExecuteScalar<string>(@"select CATEGORIA_OS_BALCAO from GMC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", model).ToInt();
            this.DevePreencherValorVeiculo(model.Empresa, model.Revenda, model.Cliente, model.ValorVeiculo);


            // The "IOS" event is inserted here, before any of the remaining checks has run.
            if (revenda.Marca == "TOYO" && new ToyParametroModulo().ObterIntegraDcheck(model.Empresa, model.Revenda) == 'S')
            {
                new ToyEventoModulo().InserirToyEventoDCheck(model.Empresa, model.Revenda, model.Contato, "IOS");
            }
            else if (revenda.Marca == "RENNOTIA" && model.RetrabalhoTipoServico == "S" && model.Retrabalho != "S")
            {
                // Because of the else-if, this rule only applies when the first branch did not
                // run.
                throw new BeltaroException("A opção de Retrabalho deve ser marcada quando existe serviço com retrabalho", null, (int)HttpStatusCode.PreconditionFailed);
            }

            // A rework order requires a rework reason for both brands. Only MyLorneren users also
            // get a client message from VerificaDadosMyLorneren.
            if (utilizaMyLorneren || revenda.Marca == "RENNOTIA")
            {
                if (model.Retrabalho == "S")
                {
                    if (string.IsNullOrEmpty(model.MotivoRetrabalhoMH))
                    {
                        throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Motivo do Retrabalho"), null, (int)HttpStatusCode.InternalServerError);
                    }

                    if (utilizaMyLorneren)
                        mensagemCliente = VerificaDadosMyLorneren(model.Empresa, model.Modelo, model.Cliente);
                }
            }


            // This is the parameter dictionary consulted for every on/off flag below. A flag
            // counts as enabled only when it equals "S".
            var dictOfiParametroModulo = moduloOfiParametro.OfiParametroDictionary(model.Empresa, model.Revenda, null);


            if (dictOfiParametroModulo["UTILIZA_CONTROLE_PRISMA"]?.ToString() == "S")
            {
                // The order is rejected only when both the prism number and the colour are blank,
                // so either one alone is enough. The pair is then checked against orders that are
                // already open.
                if (string.IsNullOrWhiteSpace(model.NroPrisma) && string.IsNullOrWhiteSpace(model.CorPrisma))
                    throw new BeltaroException("É obrigatório informar o Número/Cor do Prisma.", null, (int)HttpStatusCode.InternalServerError);

                else if (PrismaJaUtilizado(model.Empresa, model.Revenda, model.NroPrisma, model.CorPrisma, null))
                    throw new BeltaroException("Número/Cor do Prisma já utilizado em uma O.S. Aberta.", null, (int)HttpStatusCode.InternalServerError);
            }

            // A null or zero mechanic id both mean the logged user cannot act as the mechanic, so
            // the order is rejected.
            if (AtendimentoRapido)
            {
                if (moduloMecanico.MecanicoUsuario(model.Empresa, model.Revenda, model.UsuarioLogado, transaction).GetValueOrDefault(0) == 0)
                    throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.", null, (int)HttpStatusCode.InternalServerError);
            }

            // Foreign clients skip the document check. When VerificaCnpjCpf returns true, the
            // method returns only the message it wrote through ref and no order is created.
            if (moduloFatCliente.DictionaryFatCliente(model.Cliente)["CLIENTE_ESTRANGEIRO"]?.ToString() != "S")
            {
                if (this.VerificaCnpjCpf(model.Empresa, model.Revenda, model.Cliente, ref mensagemCliente))
                {
                    resposta.MensagemCliente = mensagemCliente;
                    return resposta;
                }
            }

            if (dictOfiParametroModulo["OBRIGAR_DTPROMETIDA_OS"]?.ToString() == "S")
            {
                // Both the date and the time must be present; having only one still throws.
                if (!model.DataConclusao.HasValue || !model.HoraConclusao.HasValue)
                    throw new BeltaroException("[Erro 2592] É necessário informar Data/Hora prometida devido a marcação do parâmetro [Obrigar preenchimento da Data/Hora Prometida no Atendimento da Oficina] em Oficina - Parâmetros - Módulo, aba [O.S], subaba [Geral].", null, (int)HttpStatusCode.InternalServerError);
            }

            // ValorVeiculo is a string. For example, "1500" gives 1500.0, while "" or "abc" gives
            // 0. The same conversion is repeated before each check that reads ValorStaticoVeiculo.
            if (model.ValorVeiculo.IsNumber())
            {
                ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();

            }
            else
            {
                ValorStaticoVeiculo = 0;
            }

            // The checklist is required only when the contact has a live request (SITUACAO other
            // than 8) whose service type is in the configured list.
            if (dictOfiParametroModulo["CHECKLIST_ABERTURA_OS"]?.ToString() == "S")
            {
                if (!string.IsNullOrEmpty(dictOfiParametroModulo["TIPO_SERV_ABRIR_OS"]?.ToString()))
                {

                    sSQL = @"select count(OSO.TIPO_SERVICO) TOT_SERVICO
                            from OFI_SOLICITACAO OSO
                                    where OSO.EMPRESA = :empresa
                                        and OSO.REVENDA = :revenda 
                                        and OSO.CONTATO = :contato
                                        and OSO.SITUACAO <> 8
                                        and OSO.TIPO_SERVICO IN ( :tipoServAbrirOS)";

                    // The configured list is passed as a single bind value for the IN clause.
                    var drAux = DbContext.ToDictionary(sSQL, new { empresa = model.Empresa, revenda = model.Revenda, contato = model.Contato, tipoServAbrirOS = dictOfiParametroModulo["TIPO_SERV_ABRIR_OS"]?.ToString() });
                    if (drAux != null)
                    {
                        if (drAux["TOT_SERVICO"]?.ToString().ToInt() > 0)
                        {

                            sSQL = "Select LISTA_PADRAO_RECEBIMENTO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";
                            var valListaPadrao = DbContext.ExecuteScalar<string>(sSQL, model);
                            // A missing default reception list is fatal. Otherwise the response
                            // tells the client to open the checklist screen for this contact, and
                            // processing continues.
                            if (string.IsNullOrEmpty(valListaPadrao))
                            {
                                throw new BeltaroException("Check List padrão de recebimento de veículos não informado na tela de parâmetros.", null, (int)HttpStatusCode.InternalServerError);
                            }

                            else
                            {
                                resposta.TelaCheckListVeiculo = true;
                                resposta.CheckListVeiculoCodContato = model.Contato;
                            }
                        }
                    }
                }
            }

            // Mode "O" asks whether to issue the vehicle entry invoice before VerificaGeraNFVei
            // runs.
            if (GeraNFVeiculoOS == "O")
                PerguntaGerarNotaFiscalEntradaVeiculo(model);

            if (!string.IsNullOrEmpty(GeraNFVeiculoOS) && GeraNFVeiculoOS != "N")
            {
                // Any mode other than empty or "N" goes through VerificaGeraNFVei. That call
                // receives the transaction by ref and the user's earlier answer.
                VerificaGeraNFVei(model.Cliente, ref transaction, respostaPerguntaGeraNFVeiculo);
            }

            // The mode is recomputed after VerificaGeraNFVei, so the checks below see its outcome
            // rather than the value from the start of the method.
            GeraNFVeiculoOS = VerificaSeGeraNFVeiculoOS(model.Empresa, model.Revenda, model.Contato, GeraNFVeiculoOS, dictOfiParametro);

            // Only the first character is tested, so any value starting with S, R or O enters this
            // block. When DigitaDesLivre is true, the value and EAN checks are skipped.
            if (GeraNFVeiculoOS[0] == 'S' || GeraNFVeiculoOS[0] == 'R' || GeraNFVeiculoOS[0] == 'O')
            {
                if (!DigitaDesLivre)
                {
                    if (model.ValorVeiculo.IsNumber())
                    {
                        ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();

                    }
                    else
                    {
                        ValorStaticoVeiculo = 0;
                    }
                    // A symbolic vehicle value is required for these modes. For example,
                    // ValorVeiculo "0" or "x" becomes 0 and throws.
                    if (ValorStaticoVeiculo.IsEqual(0))
                        throw new BeltaroException("É preciso informar o valor simbólico do veículo, para gerar a nota fiscal de Entrada/Saída do veículo na oficina!", null, (int)HttpStatusCode.InternalServerError);

                    if (GeraNFVeiculoOS == "O")
                        PerguntaGerarNotaFiscalEntradaVeiculo(model);

                    // The invoice needs EAN GTIN codes on the vehicle's follow-up record, looked
                    // up by chassis.
                    if (!new OfiFichaSeguimentoModulo().VerificaGeraEANGTIN(model.Chassi))
                        throw new BeltaroException("Informar o Código EAN GTIN e Código EAN Trib. GTIN da Ficha de Seguimento.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }

            // Mode "C" needs the same non-zero value but skips the DigitaDesLivre and EAN
            // conditions, and it reports PreconditionFailed instead.
            if (GeraNFVeiculoOS == "C")
            {
                if (model.ValorVeiculo.IsNumber())
                {
                    ValorStaticoVeiculo = model.ValorVeiculo.ToDouble();

                }
                else
                {
                    ValorStaticoVeiculo = 0;
                }
                if (ValorStaticoVeiculo.IsEqual(0))
                    throw new BeltaroException("É preciso informar o valor simbólico do veículo, para gerar a nota fiscal de Entrada/Saída do veículo na oficina!", null, (int)HttpStatusCode.PreconditionFailed);
            }

            // When the odometer check fails, the order is not opened. Only the message gathered so
            // far is returned.
            if (!VerificaKm(model.Empresa, model.Revenda, model.Contato, model.Kilometragem, model.NroVirada, model.Chassi, transaction))
            {
                resposta.MensagemCliente = mensagemCliente;
                return resposta;
            }

            if (revenda.Marca == "RENA")
                this.VerificaKmPacoteRenault(model.Empresa, model.Revenda, model.Cliente, model.Contato, model.Kilometragem);

            // Both "HYUN" and "HYU" are treated alike. With the SAP flag 'S', a Kilometragem of
            // "0" or any negative value throws.
            if ((revenda.Marca == "HYUN" || revenda.Marca == "HYU") && new MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo().ObterIntegraSapOs(model.Empresa, model.Revenda) == 'S' && model.Kilometragem.ToDecimal() <= 0)
                throw new BeltaroException("Necessário informar Km maior que Zero.", null, (int)HttpStatusCode.PreconditionFailed);

            // This lookup supplies the billing client for the credit check and the CONTATO value
            // written to GER_APROVACAO.
            var dictConAtendimento = this.DictionaryConAtendimentoOrc(model.Empresa, model.Revenda, model.Cliente, model.Contato);
            if (dictOfiParametroModulo["BLOQUEAR_CLIENTE_CAD_APROVADO"]?.ToString() == "S")
            {
                sSQL = @"SELECT SITUACAO_CREDITO FROM FAT_CLIENTE WHERE CLIENTE = :clienteFaturamento";
                var situacaoCredito = DbContext.ExecuteScalar<string>(sSQL, new { clienteFaturamento = dictConAtendimento?["CLIENTE_FATURAMENTO"]?.ToString() });
                // Clients with no credit status, or with status "1", pass. Any other status needs
                // approval of function 143.
                if (!string.IsNullOrEmpty(situacaoCredito))
                {
                    if (situacaoCredito != "1")
                    {
                        if (!funcoesGeraisOficina.SolicitacaoAprovada(model.Empresa, model.Revenda, model.Contato, 143, model.UsuarioLogado, ref AguardandoAprovacao, 0, 0, 0, 0, false, ref mensagemCliente))
                        {
                            // A pending request returns without opening the order. The helper sets
                            // AguardandoAprovacao through ref.
                            if (AguardandoAprovacao)
                            {
                                resposta.MensagemCliente = mensagemCliente;
                                return resposta;
                            }
                            else
                            {
                                // A user who holds permission 143 approves their own request. The
                                // record is inserted already approved, with the same user as
                                // requester and approver.
                                if (funcoesGerais.PermissaoFuncao(model.UsuarioLogado, 143))
                                {
                                    sSQL = @"Insert into GER_APROVACAO 
                                            (EMPRESA, 
                                                REVENDA, 
                                                APROVACAO, 
                                                CONTATO, 
                                                FUNCAO , 
                                                TIPO_OPERACAO, 
                                                USUARIO_SOLIC, 
                                                USUARIO_APROV, 
                                                APROVADO, 
                                                PER_SOLICITADO,
                                                PER_APROVADO, 
                                                VAL_SOLICITADO, 
                                                VAL_APROVADO, 
                                                OBS_IDA,  
                                                OBS_VOLTA,
                                                DTA_INCLUSAO) 
                                    values (:empresa, 
                                            :revenda, 
                                            :aprovacao, 
                                            :contato, 
                                            :funcao, 
                                            :tipoOperacao, 
                                            :usuarioSolic, 
                                            :usuarioAprov, 
                                            :aprovado, 
                                            :perSolicitado, 
                                            :perAprovado, 
                                            :valSolicitado, 
                                            :valAprovado, 
                                            :ObsIDA, 
                                            :ObsVolta,
                                            :DtaInclusao)";

                                    // The approval number comes from the GER_APROVACAO numerator
                                    // inside the same transaction as the insert.
                                    this.DbContext.Execute(sSQL, new
                                    {
                                        Empresa = model.Empresa,
                                        Revenda = model.Revenda,
                                        Aprovacao = funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "APROVACAO", "GER_APROVACAO", transaction),
                                        Contato = Convert.ToInt32(dictConAtendimento["CONTATO"]?.ToString()),
                                        Funcao = 143,
                                        TipoOperacao = "O",
                                        UsuarioSolic = model.UsuarioLogado,
                                        UsuarioAprov = model.UsuarioLogado,
                                        Aprovado = "S",
                                        PerSolicitado = 0,
                                        PerAprovado = 0,
                                        ValSolicitado = 0,
                                        ValAprovado = 0d,
                                        ObsIDA = "Cliente sem cadastro aprovado ",
                                        ObsVolta = "",
                                        DtaInclusao = funcoesGerais.DataHoraBD()
                                    }, transaction);
                                }
                                else
                                {
                                    // Without an answer, any open transaction is rolled back and a
                                    // yes/no dialog is thrown. Its tag matches the Perguntas
                                    // property read at the top, so the resubmission arrives with
                                    // "S" or another value.
                                    if (String.IsNullOrEmpty(respostaPerguntaAutorizacaoAtendimento))
                                    {
                                        if (transaction != null)
                                            transaction.Rollback();

                                        var conf = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitar autorização para o atendimento? ", null, null, null, null, null, "PerguntaAutorizacaoAtendimento");
                                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", conf);
                                    }
                                    else if (respostaPerguntaAutorizacaoAtendimento == "S")
                                    {
                                        // Answering "S" writes the same self-approved record as
                                        // the permission branch.
                                        sSQL = @"Insert into GER_APROVACAO 
                                            (EMPRESA, 
                                                REVENDA, 
                                                APROVACAO, 
                                                CONTATO, 
                                                FUNCAO , 
                                                TIPO_OPERACAO, 
                                                USUARIO_SOLIC, 
                                                USUARIO_APROV, 
                                                APROVADO, 
                                                PER_SOLICITADO,
                                                PER_APROVADO, 
                                                VAL_SOLICITADO, 
                                                VAL_APROVADO, 
                                                OBS_IDA,  
                                                OBS_VOLTA,
                                                DTA_INCLUSAO) 
                                    values (:empresa, 
                                            :revenda, 
                                            :aprovacao, 
                                            :contato, 
                                            :funcao, 
                                            :tipoOperacao, 
                                            :usuarioSolic, 
                                            :usuarioAprov, 
                                            :aprovado, 
                                            :perSolicitado, 
                                            :perAprovado, 
                                            :valSolicitado, 
                                            :valAprovado, 
                                            :ObsIDA, 
                                            :ObsVolta,
                                            :DtaInclusao)";

                                        this.DbContext.Execute(sSQL, new
                                        {
                                            Empresa = model.Empresa,
                                            Revenda = model.Revenda,
                                            Aprovacao = funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "APROVACAO", "GER_APROVACAO", transaction),
                                            Contato = Convert.ToInt32(dictConAtendimento["CONTATO"]?.ToString()),
                                            Funcao = 143,
                                            TipoOperacao = "O",
                                            UsuarioSolic = model.UsuarioLogado,
                                            UsuarioAprov = model.UsuarioLogado,
                                            Aprovado = "S",
                                            PerSolicitado = 0,
                                            PerAprovado = 0,
                                            ValSolicitado = 0,
                                            ValAprovado = 0d,
                                            ObsIDA = "Cliente sem cadastro aprovado ",
                                            ObsVolta = "",
                                            DtaInclusao = funcoesGerais.DataHoraBD()
                                        }, transaction);
                                    }
                                    else
                                    {
                                        // Any other answer ends the request with only the message,
                                        // and no order is created.
                                        resposta.MensagemCliente = mensagemCliente;
                                        return resposta;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // FORD and VW run the same numbering check with the same arguments. A false result
            // throws, even though the ref message was filled.
            if (revenda.Marca == "FORD")
            {
                if (!LiberaNumeracaoOS(model.Empresa, model.Revenda, model.Contato, 2, model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, ref mensagemCliente))
                    throw new BeltaroException("Numeração de O.S chegou ao final. Acesse os parâmetros do Fabrica{0} e incremente o primeiro dígito do número de O.S.", null, (int)HttpStatusCode.InternalServerError);
            }

            if (revenda.Marca == "VW")
            {
                if (!LiberaNumeracaoOS(model.Empresa, model.Revenda, model.Contato, 2, model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, ref mensagemCliente))
                    throw new BeltaroException("Numeração de O.S chegou ao final. Acesse os parâmetros do Fabrica{0} e incremente o primeiro dígito do número de O.S.", null, (int)HttpStatusCode.InternalServerError);
            }

            // GM warranty categories are limited by chassis. A chassis passes when its third
            // character is "G" or it starts with 1G, 2G, 3G, 6G or KL. For example, "9BG…" passes
            // through its third character, and "93Y…" with a warranty category that differs from
            // CategOSPecasInstalGM throws.
            if (revenda.Marca == "GM" && funcoesGeraisOficina.LiberadoGWM(model.Empresa, model.Revenda) &&
                !string.IsNullOrEmpty(model.CategoriaOSGar?.Trim()) &&
                model.CategoriaOSGar != model.CategOSPecasInstalGM
                && model.Chassi.Substring(2, 1) != "G"
                && model.Chassi.Substring(0, 2) != "3G" && model.Chassi.Substring(0, 2) != "2G" && model.Chassi.Substring(0, 2) != "6G"
                && model.Chassi.Substring(0, 2) != "1G" && model.Chassi.Substring(0, 2) != "KL")
                throw new BeltaroException("Categoria utilizada em O.S. de Garantia não liberada para veículos não GM.", null, (int)HttpStatusCode.InternalServerError);

            if (revenda.Marca == "GM" && funcoesGeraisOficina.LiberadoGWM(model.Empresa, model.Revenda))
            {
                // This is the same chassis rule applied to the regular category. It only applies
                // when the contact already has a service of type "G".
                if (!string.IsNullOrEmpty(model.CategoriaOS?.Trim()) &&
                    model.CategoriaOS != model.CategOSPecasInstalGM &&
                    ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "G", model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev) &&
                    model.Chassi.Substring(2, 1) != "G" && model.Chassi.Substring(0, 2) != "3G" && model.Chassi.Substring(0, 2) != "2G" &&
                    model.Chassi.Substring(0, 2) != "6G" && model.Chassi.Substring(0, 2) != "1G" && model.Chassi.Substring(0, 2) != "KL")
                {
                    throw new BeltaroException("Categoria utilizada em O.S. de Garantia não liberada para veículos não GM.", null, (int)HttpStatusCode.InternalServerError);
                }
            }

            if (revenda.Marca == "FORD" && VerificaFamilia(model.Empresa, model.Chassi) && string.IsNullOrEmpty(model.MotivoOSFordCam))
                throw new BeltaroException("Campo Motivo (O.S. Caminhões Ford) não informado.", null, (int)HttpStatusCode.InternalServerError);

            if (revenda.Marca == "GM" && funcoesGeraisOficina.LiberadoGWM(model.Empresa, model.Revenda))
            {
                // When the category equals the GM counter category read earlier, unit prices on
                // warranty requests are replaced by the counter warranty price.
                if (!string.IsNullOrEmpty(model.CategoriaOS?.Trim()) && model.CategoriaOS?.ToInt() == sqlCatInternaGM)
                {
                    // Requests are visited in NRO_SOLICITACAO order, skipping SITUACAO 8.
                    sSQL = "Select * from OFI_SOLICITACAO where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and SITUACAO <> 8 order by NRO_SOLICITACAO";
                    foreach (var rstsql in DbContext.ToListDictionary(sSQL, model))
                    {
                        sSQL = "select * from OFI_PECA_SOLICITADA where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = :nroSolicitacao";
                        // Only the single row returned by ToDictionary is read. Its ITEM_ESTOQUE
                        // prices the update, which covers every part row of that request.
                        var rstsql2 = DbContext.ToDictionary(sSQL, new { empresa = model.Empresa, revenda = model.Revenda, contato = model.Contato, nroSolicitacao = rstsql["NRO_SOLICITACAO"]?.ToString() });
                        if (rstsql["TIPO_SERVICO_OS"]?.ToString() == "G")
                        {
                            sSQL = "update OFI_PECA_SOLICITADA set VAL_UNITARIO = :valor where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = :nroSolicitacao";
                            DbContext.Execute(sSQL,
                                    new
                                    {
                                        valor = funcoesGeraisOficina.BuscaPrecoGarantiaBalcao(model.Empresa, rstsql2["ITEM_ESTOQUE"].ToString().ToInt()),
                                        empresa = model.Empresa,
                                        revenda = model.Revenda,
                                        contato = model.Contato,
                                        nroSolicitacao = rstsql["NRO_SOLICITACAO"]?.ToString()
                                    }, transaction);
                        }
                    }
                }
            }

            // All validation has passed by this point. ImprimeOS receives the response and
            // transaction by ref along with the mechanic and contact answers, and the order
            // numbers used below are read after it returns.
            ImprimeOS(model, ref transaction, ref resposta, 2, respostaPerguntaMecanicoUsuario, respostaPerguntaGeraContato);

            // The send only happens when ImprimeOS left a positive NroOS in the response. The
            // Xentry answer is passed through even when Perguntas is null.
            if (revenda.Marca == "RENNOTIA" && resposta.NroOS.ToInt() > 0)
            {
                this.EnviarOsXentry(model.Empresa, model.Revenda, model.UsuarioLogado, model.Modelo, model.NroOS.ToInt(), model.Contato, model?.Perguntas?.PerguntaXentry);
            }

            // Pending repair status is updated for VW dealers with TipoMarca "A" and for
            // "VALVIVIA", using the shared transaction.
            if ((revenda.Marca == "VW" && revenda.TipoMarca == "A") || revenda.Marca == "VALVIVIA")
            {
                this.AtualizarStatusReparoPend(model.Empresa, model.Revenda, model.Contato, transaction);
            }

            if (revenda.Marca == "RENA")
            {
                sSQL = "SELECT UTILIZA_AGENDA_ONLINE FROM REN_PARAMETRO WHERE EMPRESA =:Empresa and REVENDA = :Revenda";

                // The scheduling update is sent only when the REN_PARAMETRO flag for this dealer
                // is "S".
                if (this.DbContext.ExecuteScalar<string>(sSQL, model) == "S")
                {
                    EnviaAlteracaoAgendamentoRenault(model.Empresa, model.Revenda, model.Contato);
                }
            }

            // An empty mileage is stored as "0" in the model, so later consumers such as
            // AtualizaNroCheckin see a number.
            if (string.IsNullOrEmpty(model.Kilometragem))
            {
                model.Kilometragem = "0";
            }

            // Periodic calculations for the chassis run on the same context and transaction as the
            // order.
            new MelveLin.Veiculo.CicloVida.CalculaPeriodicoTransacionada(this.DbContext, transaction).
                CalculaPeriodicos(model.Empresa, model.Revenda, model.Chassi);
            // Messages from the helpers are appended to whatever ImprimeOS already put in the
            // response. A separator is added only when text exists, so the success line starts on
            // its own line.
            resposta.MensagemCliente += mensagemCliente;

            if (!string.IsNullOrEmpty(resposta.MensagemCliente))
            {
                resposta.MensagemCliente += " \n ";
            }

            string nroCheckin = "";
            int nroCheckinCadastrado = 0;
            bool geraMsgOSGerada = false;

            // Each non-empty order number is copied to the response and looked up for a check-in.
            // Every later hit overwrites nroCheckin, so the last found wins; for example, NroOS
            // with 0 and NroOSInt with 57 gives "57".
            if (!string.IsNullOrEmpty(model.NroOS))
            {
                geraMsgOSGerada = true;
                resposta.NroOS = model.NroOS;
                nroCheckinCadastrado = this.BuscaNroCheckin(model.Empresa, model.Revenda, model.NroOS);
                if (nroCheckinCadastrado > 0)
                {
                    nroCheckin = nroCheckinCadastrado.ToString();
                }

                // Accessories are recorded only against NroOS, and entries without a Situacao are
                // skipped. RetornaSituacao supplies the stored situation code.
                var acessoriosVeiculo = new OfiAcessorioVeiculoModulo(DbContext);
                string situacaoAcessorio = "";
                foreach (var acessorio in model.AcessoriosVeiculoOs)
                {
                    if (!string.IsNullOrEmpty(acessorio.Situacao))
                    {
                        situacaoAcessorio = RetornaSituacao(acessorio);
                        acessoriosVeiculo.InsereAcessorioOs(model.Empresa, model.Revenda, model.NroOS.ToInt(), acessorio.AcessorioVeiculo, situacaoAcessorio);
                    }
                }
            }

            if (!string.IsNullOrEmpty(model.NroOSExt))
            {
                geraMsgOSGerada = true;
                resposta.NroOSExt = model.NroOSExt;
                nroCheckinCadastrado = this.BuscaNroCheckin(model.Empresa, model.Revenda, model.NroOSExt);
                if (nroCheckinCadastrado > 0)
                {
                    nroCheckin = nroCheckinCadastrado.ToString();
                }
            }
            // NrosOSGar must not be null here. The response prefers the single number, while the
            // check-in lookup prefers the first list entry whenever the list has one.
            if (!string.IsNullOrEmpty(model.NroOSGar) || model.NrosOSGar.Count > 0)
            {
                geraMsgOSGerada = true;
                resposta.NroOSGar = !string.IsNullOrEmpty(model.NroOSGar) ? model.NroOSGar : model.NrosOSGar[0];
                resposta.NrosOSGar = model.NrosOSGar;
                nroCheckinCadastrado = this.BuscaNroCheckin(model.Empresa, model.Revenda, model.NrosOSGar.Count > 0 ? model.NrosOSGar[0] : model.NroOSGar);
                if (nroCheckinCadastrado > 0)
                {
                    nroCheckin = nroCheckinCadastrado.ToString();
                }
            }
            if (!string.IsNullOrEmpty(model.NroOSInt))
            {
                geraMsgOSGerada = true;
                resposta.NroOSInt = model.NroOSInt;
                nroCheckinCadastrado = this.BuscaNroCheckin(model.Empresa, model.Revenda, model.NroOSInt);
                if (nroCheckinCadastrado > 0)
                {

                    nroCheckin = nroCheckinCadastrado.ToString();
                }
            }
            if (!string.IsNullOrEmpty(model.NroOSRev))
            {
                geraMsgOSGerada = true;
                resposta.NroOSRev = model.NroOSRev;
                nroCheckinCadastrado = this.BuscaNroCheckin(model.Empresa, model.Revenda, model.NroOSRev);
                if (nroCheckinCadastrado > 0)
                {

                    nroCheckin = nroCheckinCadastrado.ToString();
                }
            }

            // The check-in is linked only when one of the lookups returned a positive number.
            if (!string.IsNullOrEmpty(nroCheckin))
            {
                AtualizaNroCheckin(model, nroCheckin);
            }

            // The success text is added only when at least one order number field in the model was
            // set.
            if (geraMsgOSGerada)
            {
                resposta.MensagemCliente += "Ordem de Serviço criada com sucesso!";
            }

            return resposta;
        }
        #endregion
    }
}
