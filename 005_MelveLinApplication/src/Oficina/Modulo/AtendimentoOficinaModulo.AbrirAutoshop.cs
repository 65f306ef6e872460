/*
 * Opens and reclassifies workshop service attendances for the autoshop flow.
 * AbrirAtendimentoAutoshop takes one of two routes. On the televendas route, origin 'O' opens a
 * workshop attendance with an estimate, and origins 'B' or 'P' create a CRM contact and its
 * payment conditions. On the plain route it opens an attendance and, for any type other than "E",
 * hands the new contact to TrocarTipoAtendimento. The private Trocar helpers each run one UPDATE
 * keyed by Empresa, Revenda and Contato on the caller's DbTransaction, and all but TrocarTipoOS
 * roll that transaction back before rethrowing. AbrirAtendimentoSugestaoAutoshop builds on the
 * opening by inserting a catalog service and closing a lifecycle contact.
 */
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.CicloVida;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using System;
using System.Linq;
using System.Text;


namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {

        /// <summary>
        /// Rewrites the service-type flags of one OFI_ORDEM_SERVICO row. It sets exactly one of the
        /// three SERVICO_* columns to 1 and keeps only the matching TRANSACAO_* code from
        /// parametros, nulling the other two. Example: an Interno request gives SERVICO_INTERNO = 1
        /// and TRANSACAO_INTERNA = parametros.TipoTransacaoInterna.
        /// </summary>
        private void TrocarTipoOS(AlteraTipoAtendimentoRequest request, TipoTransacaoParametroModel parametros, System.Data.Common.DbTransaction transaction)
        {
            var sql = new StringBuilder();
            sql.Append("UPDATE OFI_ORDEM_SERVICO ");

            // The integer AtendimentoTipo from the request is cast straight to the enum to choose
            // the SET clause.
            switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    sql.Append("SET SERVICO_EXTERNO = 1, SERVICO_INTERNO = 0, SERVICO_GARANTIA = 0, ");
                    sql.Append($"TRANSACAO_EXTERNA = '{parametros.TipoTransacaoExterna}', TRANSACAO_INTERNA = null, TRANSACAO_GARANTIA = null ");
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    sql.Append("SET SERVICO_EXTERNO = 0, SERVICO_INTERNO = 1, SERVICO_GARANTIA = 0, ");
                    sql.Append($"TRANSACAO_EXTERNA = null, TRANSACAO_INTERNA = '{parametros.TipoTransacaoInterna}', TRANSACAO_GARANTIA = null ");
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    sql.Append("SET SERVICO_EXTERNO = 0, SERVICO_INTERNO = 0, SERVICO_GARANTIA = 1, ");
                    sql.Append($"TRANSACAO_EXTERNA = null, TRANSACAO_INTERNA = null, TRANSACAO_GARANTIA = '{parametros.TipoTransacaoGarantia}' ");
                    break;
                default:
                    break;
            }

            // The last-change timestamp comes from funcoesGerais.DataHoraBD() as text. Oracle gets
            // it through to_date with an explicit day/month/year 24-hour mask, while other
            // databases receive the literal as is. The leading comma relies on a SET clause
            // already having been appended above.
            if (DbContext.IsOracle())
            {
                sql.Append($", DTA_ULTIMA_ALTERACAO = to_date('{funcoesGerais.DataHoraBD()}','DD/MM/YYYY hh24:mi:ss') ");
            }
            else
            {
                sql.Append($", DTA_ULTIMA_ALTERACAO = '{funcoesGerais.DataHoraBD()}' ");
            }

            // These placeholders are bound from the request object itself, so its property names
            // must match Empresa, Revenda, Contato and NroOS. NRO_OS narrows the update to a
            // single order of the contact.
            sql.Append("WHERE EMPRESA = :Empresa ");
            sql.Append("AND REVENDA = :Revenda ");
            sql.Append("AND CONTATO = :Contato ");
            sql.Append("AND NRO_OS = :NroOS ");
            try
            {
                DbContext.Execute(sql.ToString(), request, transaction);
            }
            catch (Exception ex)
            {
                // This wrapper only rethrows and leaves the transaction untouched, so the caller
                // decides whether to roll back.
                throw new Exception("Não foi possivel atualizar {TrocarTipoOS}", ex);
            }
        }

        /// <summary>
        /// Stores the given transaction-type code in CAC_CONTATO.TIPO_TRANSACAO for the contact
        /// named in the request.
        /// </summary>
        private void TrocarTipoTransacaoContato(AlteraTipoAtendimentoRequest request, string tipoTransacaoAtendimento, System.Data.Common.DbTransaction transaction)
        {
            var sql = new StringBuilder();
            sql.Append("UPDATE CAC_CONTATO SET TIPO_TRANSACAO = :TipoTransacao ");
            sql.Append("WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ");
            try
            {
                DbContext.Execute(sql.ToString(), new { request.Empresa, request.Revenda, request.Contato, TipoTransacao = tipoTransacaoAtendimento }, transaction);
            }
            catch (Exception ex)
            {
                var exException = new Exception("Não foi possivel atualizar o contato", ex);
                // The rollback runs before the rethrow, so earlier work on the same transaction is
                // already undone when the exception reaches the caller.
                if (transaction != null) { transaction.Rollback(); }
                throw exException;
            }
        }

        private void TrocarTipoServicoOfiSolicitacao(AlteraTipoAtendimentoRequest request, System.Data.Common.DbTransaction transaction)
        {
            // The parameters are read inside the caller's transaction, so the lookup shares its
            // connection and scope.
            var parametroServicoAutoshop = ofiParametroModulo.ObterTipoServicoAutoshop(request.Empresa, request.Revenda, transaction);
            string tipoServico;

            var sql = new StringBuilder();
            sql.Append("UPDATE OFI_SOLICITACAO ");

            switch ((TipoAtendimentoAutoshopEnum)request.AtendimentoTipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    // A missing parameter for the chosen type throws a 412 BeltaroException before
                    // any SQL runs. Because this check sits outside the try block, no rollback
                    // happens here. The external type reads CodigoServicoAutoshop, while internal
                    // and warranty read the TipoServicoOs* fields.
                    if (string.IsNullOrEmpty(parametroServicoAutoshop.CodigoServicoAutoshop))
                    {
                        throw new BeltaroException("O parâmetro de oficina para Serviço Externo não foi definido.", statusCode: 412);
                    }
                    tipoServico = parametroServicoAutoshop.CodigoServicoAutoshop;
                    sql.Append("SET TIPO_SERVICO_OS = 'E', TIPO_SERVICO =  :TipoServico ");
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    if (string.IsNullOrEmpty(parametroServicoAutoshop.TipoServicoOsInterna))
                    {
                        throw new BeltaroException("O parâmetro de oficina para Serviço Interno não foi definido.", statusCode: 412);
                    }
                    tipoServico = parametroServicoAutoshop.TipoServicoOsInterna;
                    sql.Append("SET TIPO_SERVICO_OS = 'I', TIPO_SERVICO =  :TipoServico ");
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    if (string.IsNullOrEmpty(parametroServicoAutoshop.TipoServicoOsGarantia))
                    {
                        throw new BeltaroException("O parâmetro de oficina para Serviço Garantia não foi definido.", statusCode: 412);
                    }
                    tipoServico = parametroServicoAutoshop.TipoServicoOsGarantia;
                    sql.Append("SET TIPO_SERVICO_OS = 'G', TIPO_SERVICO =  :TipoServico ");
                    break;
                default:
                    // Any value outside the three known types is refused with 412 instead of
                    // running an UPDATE with no SET clause.
                    throw new BeltaroException("Tipo de atendimento não foi definido.", statusCode: 412);
            }

            // Unlike TrocarTipoOS, there is no order-number filter here, so every request line of
            // the contact is changed.
            sql.Append("WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ");
            try
            {
                DbContext.Execute(sql.ToString(), new { request.Empresa, request.Revenda, request.Contato, TipoServico = tipoServico }, transaction);
            }
            catch (Exception ex)
            {
                // Re-wrapping keeps the original message text, with the original exception as the
                // inner one.
                var exException = new Exception(ex.Message, ex);
                if (transaction != null) { transaction.Rollback(); }
                throw exException;
            }
        }

        /// <summary>
        /// Picks the transaction-type code for an attendance from its service flags. The flags are
        /// tested in a fixed order (external, internal, then warranty), and the first one equal to
        /// "S" wins. Example: ServicoExterno "N" and ServicoInterno "S" return
        /// TipoTransacaoInterna. A null attendance, or one with no flag set, returns an empty
        /// string.
        /// </summary>
        public string TipoTransacaoAtendimento(int empresa, int revenda, long contato, System.Data.Common.DbTransaction transaction)
        {
            var atendimento = ofiAtendimentoModulo.ObterAtendimento(empresa, revenda, contato, transaction);
            var parametros = ofiParametroModulo.ObterTipoTransacaoParametros(empresa, revenda, transaction);

            if (atendimento?.ServicoExterno == "S")
            {
                return parametros.TipoTransacaoExterna;
            }
            if (atendimento?.ServicoInterno == "S")
            {
                return parametros.TipoTransacaoInterna;
            }
            if (atendimento?.ServicoGarantia == "S")
            {
                return parametros.TipoTransacaoGarantia;
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates to funcoesGerais.PermissaoFuncao with the fixed function code 33 for the given
        /// user.
        /// </summary>
        public bool ValidarUsuarioPermissao33(int usuario)
        {
            return funcoesGerais.PermissaoFuncao(usuario, 33);
        }

        /// <summary>
        /// Chooses which customer the invoice is issued to and saves it through
        /// formasPagamentoModulo.AtualizaClienteNF. External and warranty types use the contact's
        /// own CLIENTE from CAC_CONTATO. The internal type uses the default-customer rules. Any
        /// other enum value leaves ClienteEmissaoNf at 0 and still calls the update.
        /// </summary>
        private void TrocarClienteNF(TipoAtendimentoAutoshopEnum tipo, int empresa, int revenda, long contato, System.Data.Common.DbTransaction transaction = null)
        {
            var request = new AlterarClienteNfModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                ClienteEmissaoNf = 0
            };

            switch (tipo)
            {
                case TipoAtendimentoAutoshopEnum.Externo:
                    // Retorna o cliente do contato.
                    var sqlExterno = "SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

                    // This scalar read passes no transaction argument, unlike the internal branch,
                    // which hands the transaction on.
                    request.ClienteEmissaoNf = DbContext.ObterScalar<int>(sqlExterno, new { empresa, revenda, contato });
                    break;
                case TipoAtendimentoAutoshopEnum.Interno:
                    // Usa as regras de clientes padrões
                    request.ClienteEmissaoNf = formasPagamentoModulo.RetornarClientePadraoNF(empresa, revenda, contato, transaction);
                    break;
                case TipoAtendimentoAutoshopEnum.Garantia:
                    // Retorna o cliente do contato.
                    var sqlGarantia = "SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

                    request.ClienteEmissaoNf = DbContext.ObterScalar<int>(sqlGarantia, new { empresa, revenda, contato });
                    break;
                default:
                    break;
            }

            try
            {
                // Chama AtualizaClienteNF
                formasPagamentoModulo.AtualizaClienteNF(request, transaction);
                // With a null transaction each call stands alone and earlier updates are not
                // undone when this one fails.
            }
            catch (Exception ex)
            {
                // Same pattern as the other helpers: roll back the shared transaction if there is
                // one, then rethrow with the original message.
                var exException = new Exception(ex.Message, ex);
                if (transaction != null) { transaction.Rollback(); }
                throw exException;
            }
        }

        /// <summary>
        /// Opens an autoshop attendance and returns it. The televendas route applies only when
        /// TeleVendas is set and Origem is 'O', 'B' or 'P'. Every other request, including a
        /// televendas one from another origin, takes the plain route below.
        /// </summary>
        public OfiAtendimento AbrirAtendimentoAutoshop(AbrirAtendimentoAutoshopRequest request)
        {
            #region TeleVendas

            if (request.TeleVendas.Value && (request.Origem == 'O' || request.Origem == 'B' || request.Origem == 'P'))
            {
                var parametrosBase = new TelParametroBaseModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda
                };

                // The televendas parameters are checked before anything is written. A missing
                // record, or a FormaContato or TipoContato of zero or less, throws
                // BeltaroParametrosRequestInvalidos.
                var parametros = telParametroModulo.ObterRegistroTelParametro(parametrosBase);

                if (parametros == null)
                {
                    throw new BeltaroParametrosRequestInvalidos("Parâmetro do Televendas não existe para essa empresa/revenda.");
                }
                if (parametros.FormaContato <= 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Parâmetro do Televendas - Forma de contato não informado para essa empresa/revenda.");
                }
                if (parametros.TipoContato <= 0)
                {
                    throw new BeltaroParametrosRequestInvalidos("Parâmetro do Televendas - Tipo de contato não informado para essa empresa/revenda.");
                }

                var dadosContato = new CacDadosContatoModel()
                {
                    FormaContato = parametros.FormaContato,
                    TipoContato = Convert.ToInt32(parametros.TipoContato),
                };

                // The workshop origin requires a chassis and a non-zero office sub-type. The
                // attendance is scheduled for the current time and carries the televendas contact
                // data.
                if (request.Origem == 'O')
                {
                    if (string.IsNullOrEmpty(request.Chassi))
                    {
                        throw new BeltaroParametrosRequestInvalidos("Veículo não informado.");
                    }

                    if (parametros.SubTipoContatoOficina == 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Parâmetro do Televendas - Sub-tipo de contato da oficina não informado para essa empresa/revenda.");
                    }

                    dadosContato.SubTipoContato = (int)parametros.SubTipoContatoOficina;

                    var requestOficina = new AbrirAtendimentoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Cliente = request.Cliente,
                        Chassi = request.Chassi,
                        DtaAgendamento = DateTime.Now,
                        TeleVendas = true,
                        DadosContato = dadosContato
                    };

                    if (request.Chassi.Length > 0)
                    {
                        // Only the plate is copied from the vehicle follow-up sheet on this route.
                        // When no sheet is found, Placa stays unset.
                        var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = request.Chassi });

                        if (fichaSeguimento != null)
                        {
                            requestOficina.Placa = fichaSeguimento.Placa;
                        }
                    }

                    try
                    {
                        var atendimento = AbrirAtendimento(requestOficina, request.Cliente);

                        // After the attendance exists, an autoshop estimate is created for its
                        // contact with service kind "E" and no order number yet.
                        var requestIa = new DadosIdentificacaoAtendimentoModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Usuario = request.Usuario,
                            NroOs = null,
                            Contato = atendimento.Contato,
                            TipoServicoOS = "E",
                            CodigoOrigem = 27
                        };

                        aberturaOSModulo.CriarOrcamentoAutoshop(requestIa);

                        if (!string.IsNullOrEmpty(request.Solicitacao))
                        {
                            // The free-text request is stored only when it is non-empty. Any
                            // failure in opening, estimating or storing is rethrown as a
                            // BeltaroException with the original exception inside.
                            ofiSolicitacaoModulo.AdicionarAtendimentoSolicitacaoAutoShop(new DTO.Models.Oficina.SolicitacaoAutoShopModel()
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = atendimento.Contato,
                                DesSolicitacao = request.Solicitacao
                            });
                        }

                        return atendimento;
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException(ex, "Falha na tentativa de abrir atendimento ou abrir orçamento.");
                    }
                }
                else if (request.Origem == 'B' || request.Origem == 'P')
                {
                    // The counter and parts origins need a positive counter sub-type. Here the
                    // contact is created through the CRM module instead of AbrirAtendimento.
                    if (parametros.SubTipoContatoBalcao <= 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos("Parâmetro do Televendas - Sub-tipo de contato do balcão não informado para essa empresa/revenda.");
                    }

                    dadosContato.SubTipoContato = (int)parametros.SubTipoContatoBalcao;

                    try
                    {
                        var request_contato = new DadosCriaAtendimentoModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Usuario = request.Usuario,
                            Cliente = request.Cliente,
                            DadosContato = dadosContato,
                            CodigoOrigem = 32
                        };

                        var contato = compartilhadoPecasCRMModulo.CriaContato(request_contato);
                        // The attendance is fetched back by the contact number that CriaContato
                        // returned, and that record is the one returned to the caller.
                        var atendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, contato);

                        // The chassis is optional on this path; the plate lookup runs only when
                        // one is given.
                        if (!string.IsNullOrEmpty(request.Chassi))
                        {
                            var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = request.Chassi });

                            if (fichaSeguimento != null)
                            {
                                // The plate is written directly onto the attendance, because the
                                // contact already exists by this point.
                                AtualizaPlacaAtendimento(request.Empresa, request.Revenda, contato, fichaSeguimento.Placa);
                            }
                        }

                        // Payment conditions reuse the contact's origin code (32) and service kind
                        // "B", and are computed without a transaction.
                        var requestCondicoesPagamento = new DadosCondicoesPagamentoModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = atendimento.Contato,
                            CodigoOrigem = request_contato.CodigoOrigem,
                            Cliente = request.Cliente,
                            TipoServicoOS = "B",
                            Usuario = request.Usuario,
                        };

                        formasPagamentoModulo.RetornaDadosOrcamentoCondicoesPagamento(requestCondicoesPagamento, null);

                        return atendimento;
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException(ex, "Falha na tentativa de abrir atendimento.");
                    }
                }

                return null;
            }

            #endregion

            try
            {
                // The plain route copies the request into an opening request. When a chassis is
                // given and its follow-up sheet is found, it also fills in plate, mileage, model
                // and year of manufacture.
                var atendimentoRequest = new AbrirAtendimentoRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Usuario = request.Usuario,
                    TipoAtendimento = request.TipoAtendimento,
                    Cliente = request.Cliente,
                    Chassi = request.Chassi
                };

                if (!string.IsNullOrEmpty(request.Chassi))
                {
                    var fichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = request.Chassi });

                    if (fichaSeguimento != null)
                    {
                        atendimentoRequest.Placa = fichaSeguimento.Placa;
                        atendimentoRequest.Kilometragem = fichaSeguimento.KmAtual;
                        atendimentoRequest.Modelo = fichaSeguimento.Modelo;
                        atendimentoRequest.AnoFabricacao = fichaSeguimento.AnoFabricacao;
                    }
                }

                // Contact classification is attached only when TipoContato is present. Otherwise
                // DadosContato is left unset.
                if (request.TipoContato != null)
                {
                    atendimentoRequest.DadosContato = new CacDadosContatoModel()
                    {
                        TipoContato = request.TipoContato,
                        SubTipoContato = request.SubTipoContato,
                        FormaContato = request.FormaContato,
                        OrigemTrafego = request.OrigemTrafego
                    };
                }

                var atendimento = AbrirAtendimento(atendimentoRequest, request.Cliente);

                if (!string.IsNullOrEmpty(request.Solicitacao))
                {
                    ofiSolicitacaoModulo.AdicionarAtendimentoSolicitacaoAutoShop(new DTO.Models.Oficina.SolicitacaoAutoShopModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = atendimento.Contato,
                        DesSolicitacao = request.Solicitacao
                    });
                }

                // Any type other than "E" becomes an integer: "G" maps to 3, and everything else,
                // including null or "I", maps to 2. The attendance is then retyped after it has
                // been opened, with no transaction.
                if (request.TipoAtendimento != "E") // E = Externo
                {
                    // TRANSFORMAR PARA INT
                    var tipoAtendimento = 2; // 2 = INTERNO
                    if (request.TipoAtendimento == "G") // G = Garantia
                    {
                        tipoAtendimento = 3; // 3 = GARANTIA
                    }

                    var alterarTipo = new AlteraTipoAtendimentoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Contato = atendimento.Contato,
                        AtendimentoTipo = tipoAtendimento,
                    };
                    this.TrocarTipoAtendimento(alterarTipo, null, false);
                }

                return atendimento;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Falha ao gravar registro na tentativa de abrir atendimento.");
            }
        }

        /// <summary>
        /// Writes the plate onto OFI_ATENDIMENTO for one contact. It uses ExecuteCommand with a
        /// null transaction and the trailing flag set to true.
        /// </summary>
        public void AtualizaPlacaAtendimento(int empresa, int revenda, int contato, string placa)
        {
            var sql = @"Update OFI_ATENDIMENTO
                           set PLACA = :placa 
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato";
            DbContext.ExecuteCommand(sql, new { empresa, revenda, contato, placa }, null, true);
        }

        /// <summary>
        /// Opens an attendance from a suggestion and then builds on it. The request goes to
        /// AbrirAtendimentoAutoshop, so it passes through the same routing rules. The follow-up
        /// steps are: insert the suggested service, then finish the lifecycle contact that produced
        /// the suggestion.
        /// </summary>
        public OfiAtendimento AbrirAtendimentoSugestaoAutoshop(AbrirAtendimentoSugestaoAutoshopRequest request)
        {
            #region Abre Atendimento

            var atendimento = AbrirAtendimentoAutoshop(request);
            // A null attendance makes the lifted comparison null > 0 false, so this check catches
            // both a null result and a contact of zero or less and throws a 500.
            if (!(atendimento?.Contato > 0))
            {
                throw new BeltaroException("Não foi possível iniciar atendimento.", statusCode: 500);
            }

            #endregion

            #region Inseri Serviço

            var ofiServico = ofiServicoModulo.RetornarServico(request.Empresa, request.Revenda, request.Servico);

            // The service line is filled from the catalog entry. Quantity comes from UnidadeTempo
            // and the unit price from ValServicoUnitario, falling back to 0. The mechanic is the
            // autoshop default for the user.
            var servico = new ManutencaoAtendimentoServicosItem()
            {
                Usuario = request.Usuario,
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = atendimento.Contato,
                NroSolicitacao = 0,
                NroLancamento = 0,
                Servico = request.Servico,
                Quantidade = ofiServico.UnidadeTempo,
                MaoDeObra = ofiServico.MaoDeObra,
                Descricao = ofiServico.DesResumida,
                ValUnitario = ofiServico.ValServicoUnitario ?? 0,
                Mecanico = ofiParametroModulo.ObterMecanicoPadraoAutoshop(request.Empresa, request.Revenda, request.Usuario),
            };

            // The service is inserted on the new contact with no transaction and the trailing flag
            // set to true.
            InserirServico(servico, null, true);

            #endregion

            #region Finaliza Atividade

            // The closing note names the new attendance. Example: contact 1234 gives "Contato
            // realizado automaticamente através da geração do atendimento 1234; ".
            var cicloVidaFinalizarContato = new OfiCicloVidaContatoModel()
            {
                Id = request.CicloVidaContatoId,
                Observacoes = $"Contato realizado automaticamente através da geração do atendimento {atendimento.Contato}; "
            };

            // This step runs only after the service insert has returned without throwing.
            ofiCicloVidaContatoModulo.FinalizarContato(cicloVidaFinalizarContato);

            #endregion

            return atendimento;
        }
    }
}
