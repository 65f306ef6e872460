/*
 * Reads and writes ScaParametro configuration rows keyed by empresa and revenda, along with the
 * Kafka parameter row, mostly by passing calls straight through to ScaParametroModulo,
 * ScaParametroKafkaModulo and ScaCadAssistanceModulo. The four create and alter methods that take
 * a full model share one pipeline. PreparaRegistro first checks the configured directories and
 * passes each password field through Cript. TrocarCodPorId then resolves the order-type code to
 * its id, the order type is verified, and only after that is the row written. The GOP methods read
 * the SAINT link and credentials from the first parameter row, call SAINTWebServiceReference over
 * a WCF channel, and store the returned value. Validation failures are raised as BeltaroException.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaParametroService
    {
        private readonly ScaParametroKafkaModulo moduloBDKafka = new ScaParametroKafkaModulo();
        private readonly ScaParametroModulo moduloBDParametro = new ScaParametroModulo();
        /// <summary>
        /// Instance-level work objects that persist across calls on the same service instance. Only
        /// ObterAgendamentosValorGOP fills and saves them; other methods take parameters with the
        /// same names, which shadow these fields.
        /// </summary>
        private readonly ScaParametroModel registro = new ScaParametroModel();
        private readonly ScaParametroBaseModel identificadorRegistro = new ScaParametroBaseModel();
        private readonly ScaCadAssistanceModulo scaCadAssistanceBDModulo = new ScaCadAssistanceModulo();
        /// <summary>
        /// Order-type service used twice on every write path: TrocarCodPorId looks up the id by
        /// code through it, then VerificarTipoOrdemServico is called with either the code or the
        /// id.
        /// </summary>
        private readonly ScaCadTipoOrdemServicoService moduloTipoOs = new ScaCadTipoOrdemServicoService();

        #region Consultas
        public List<ScaParametroModel> ObterListaScaParametro(IDbTransaction transaction = null)
        {
            // A null empresa is passed to the module, which it takes as no company filter.
            return moduloBDParametro.ObterListaScaParametro(null, transaction);
        }

        /// <summary>
        /// The int is converted to its decimal string because the module's filter is string-based;
        /// for example 12 becomes "12".
        /// </summary>
        public List<ScaParametroModel> ObterListaScaParametro(int empresa, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterListaScaParametro(empresa.ToString(), transaction);
        }

        public List<ScaParametroModel> ObterListaScaParametro(string empresa, string revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterListaScaParametro(empresa, revenda, transaction);
        }
        public string ObterSenhaTokenDdScaParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaTokenDdScaParametro(empresa, revenda, transaction);
        }

        public string ObterSenhaSftp(ScaParametroBaseModel filtro, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaSftp(filtro, transaction);
        }

        public string ObterSenhaDsm(ScaParametroBaseModel filtro, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaDsm(filtro, transaction);
        }

        public string ObterSenhaFtpBi(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaFtpBi(empresa, revenda, transaction);
        }

        public string ObterSenhaClaw(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaClaw(empresa, revenda, transaction);
        }

        /// <summary>
        /// Returns true only when at least one row reports UtilizaIntegracaoDd equal to "S". A null
        /// list, an empty list, or a list with no "S" row all return false.
        /// </summary>
        public bool ExecutaIntegracadoDigitalDealer()
        {
            var lista = moduloBDParametro.UtilizaIntegracadoDigitalDealer();

            if (lista != null)
            {
                if (lista.Count > 0)
                {
                    // Find returns the first match or null, so a non-null result means some row
                    // has the flag set.
                    return lista.Find(x => x.UtilizaIntegracaoDd == "S") != null;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public ScaParametroModel ObterRegistroScaParametro(ScaParametroModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterRegistroScaParametro(identificadorRegistro, transaction);
        }

        public ScaParametroModel ObterRegistroScaParametro(ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterRegistroScaParametro(identificadorRegistro, transaction);
        }
        #endregion

        #region Alterações
        /// <summary>
        /// Returns the parameter row together with Kafka row 1, creating a default parameter row
        /// first if none exists for the empresa/revenda pair.
        /// </summary>
        public ScaParametroTodosModel ObterRegistroScaParametroTodos(ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var parametro = ObterRegistroScaParametro(identificadorRegistro, transaction);

            // When no row exists yet, it is seeded with integration off ('N'), zero retry counts
            // and frequencies, and 1 for InterServicosEntradaArquivos and ValorSaint.
            if (parametro == null)
            {
                parametro = new ScaParametroModel
                {
                    Empresa = identificadorRegistro.Empresa,
                    Revenda = identificadorRegistro.Revenda,
                    UtilizaIntegracaoDd = 'N',
                    NvezesReprocessoEntradaDd = 0,
                    NvezesReprocessoSaidaDd = 0,
                    FrequenciaLeituraKafkaDd = 0,
                    FrequenciaEnvioDd = 0,
                    IntervaloReprocessoEntradDd = 0,
                    IntervaloReprocessoSaidaDd = 0,
                    InterServicosEntradaArquivos = 1,
                    ValorSaint = 1
                };

                moduloBDParametro.CriaRegistroInicialScaParametro(parametro);
                // The row is read back after insertion so the caller gets the stored values rather
                // than the in-memory defaults.
                parametro = ObterRegistroScaParametro(identificadorRegistro, transaction);
            }

            // The Kafka configuration is always fetched with Sequencia 1, whatever empresa or
            // revenda is requested.
            var parametroKafka = moduloBDKafka.ObterRegistroScaParametroKafka(new ScaParametroKafkaBaseModel
            {
                Sequencia = 1
            });

            return new ScaParametroTodosModel
            {
                Parametro = parametro,
                ParametroKafka = parametroKafka
            };
        }

        /// <summary>
        /// Inserts a parameter row. Before the insert, directories are validated, each password
        /// field is run through Cript, the order-type code is resolved to an id, and the order type
        /// is verified.
        /// </summary>
        public string CriaRegistroScaParametro(ScaParametroModel registro, IDbTransaction transaction = null)
        {
            // PreparaRegistro mutates the passed object in place, so the caller's instance also
            // ends up holding the Cript output in its password fields.
            registro = PreparaRegistro(registro);
            registro = TrocarCodPorId(registro);

            // TrocarCodPorId replaces an empty code with "N", so on this path the code is normally
            // present when this check runs.
            if (string.IsNullOrEmpty(registro.CodTipoOrdemServico))
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.IdTipoOrdemServico.Value);
            }
            else
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.CodTipoOrdemServico);
            }

            return moduloBDParametro.CriaRegistroScaParametro(registro, transaction);
        }

        /// <summary>
        /// Same pipeline as CriaRegistroScaParametro, but it also writes the Kafka row first when
        /// one is supplied.
        /// </summary>
        public string CriaRegistroScaParametroTodos(ScaParametroTodosModel registro, IDbTransaction transaction = null)
        {
            registro.Parametro = PreparaRegistro(registro.Parametro);

            // The Kafka row is written before the order-type lookup and the parameter insert.
            // Without a caller-supplied transaction, a failure in those later steps leaves the
            // Kafka write in place.
            if (registro.ParametroKafka != null)
            {
                // The Kafka model serves as its own key: an existing row is updated using the same
                // object as both the new data and the identifier, and a missing row is created.
                if (moduloBDKafka.ObterRegistroScaParametroKafka(registro.ParametroKafka, transaction) != null)
                {
                    moduloBDKafka.AlteraRegistroScaParametroKafka(registro.ParametroKafka, registro.ParametroKafka, transaction);
                }
                else
                {
                    moduloBDKafka.CriaRegistroScaParametroKafka(registro.ParametroKafka, transaction);
                }
            }

            registro.Parametro = TrocarCodPorId(registro.Parametro);

            if (string.IsNullOrEmpty(registro.Parametro.CodTipoOrdemServico))
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.Parametro.IdTipoOrdemServico.Value);
            }
            else
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.Parametro.CodTipoOrdemServico);
            }

            return moduloBDParametro.CriaRegistroScaParametro(registro.Parametro, transaction);
        }

        /// <summary>
        /// The code-to-id mapping runs on registro before the update model is built, so the record
        /// saved carries the resolved order-type id.
        /// </summary>
        public string AlteraRegistroScaParametro(ScaParametroModel registro, ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Directory validation runs before Cript, so a directory error is thrown before any
            // password field is changed.
            registro = PreparaRegistro(registro);
            registro = TrocarCodPorId(registro);

            // The order type is verified after TrocarCodPorId has set IdTipoOrdemServico, and
            // before the update is sent.
            if (string.IsNullOrEmpty(registro.CodTipoOrdemServico))
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.IdTipoOrdemServico.Value);
            }
            else
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.CodTipoOrdemServico);
            }

            return moduloBDParametro.AlteraRegistroScaParametro(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Update counterpart of CriaRegistroScaParametroTodos. Unlike that method, it never
        /// creates a Kafka row; it only updates one.
        /// </summary>
        public string AlteraRegistroScaParametroTodos(ScaParametroTodosEstruturaUpdateModel registroTodos, IDbTransaction transaction = null)
        {
            registroTodos.NovosDadosRegistro = PreparaRegistro(registroTodos.NovosDadosRegistro);

            // A Kafka update is sent only when KafkaRegistro is present and Sequencia is positive.
            // A zero or negative Sequencia skips the Kafka write entirely.
            if (registroTodos.KafkaRegistro != null && registroTodos.KafkaRegistro.Sequencia > 0)
            {
                moduloBDKafka.AlteraRegistroScaParametroKafka(registroTodos.KafkaRegistro, registroTodos.KafkaRegistro, transaction);
            }

            registroTodos.NovosDadosRegistro = TrocarCodPorId(registroTodos.NovosDadosRegistro);

            if (string.IsNullOrEmpty(registroTodos.NovosDadosRegistro.CodTipoOrdemServico))
            {
                moduloTipoOs.VerificarTipoOrdemServico(registroTodos.NovosDadosRegistro.IdTipoOrdemServico.Value);
            }
            else
            {
                moduloTipoOs.VerificarTipoOrdemServico(registroTodos.NovosDadosRegistro.CodTipoOrdemServico);
            }

            // The update is keyed by IdentificadorRegistro, so new data can be written to a row
            // whose key differs from its own fields.
            return moduloBDParametro.AlteraRegistroScaParametro(registroTodos.NovosDadosRegistro, registroTodos.IdentificadorRegistro, transaction);
        }

        /// <summary>
        /// Updates only the SFTP password. It skips directory validation and the order-type steps.
        /// </summary>
        public string AlteraRegistroScaParametroSenhaSftp(int empresa, int revenda, string senhaSftp, IDbTransaction transaction = null)
        {
            // A null or empty password is passed through unchanged rather than run through Cript.
            senhaSftp = CriptografaSenha(senhaSftp);
            return moduloBDParametro.AlteraRegistroScaParametroSenhaSftp(empresa, revenda, senhaSftp, transaction);
        }

        #endregion

        #region Exclusão
        public string ExcluiRegistroScaParametro(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ExcluiRegistroScaParametro(Empresa, Revenda, transaction);
        }
        #endregion

        #region Consultas Auxiliares SelRegistro
        public SelRegistro ObterSelRegistroVendedorPadrao(ScaObterSelRegistroVendedorRequest filtro)
        {
            return moduloBDParametro.ObterRegistroVendedorPadrao(filtro.Empresa, filtro.Revenda);
        }

        public SelRegistro ObterSelRegistroDepartamento(ScaObterSelRegistroVendedorRequest filtro)
        {
            return moduloBDParametro.ObterRegistroDepartamento(filtro.Empresa, filtro.Revenda);
        }

        public SelRegistro ObterSelRegistroCategoria(ScaObterSelRegistroVendedorRequest filtro)
        {
            return moduloBDParametro.ObterRegistroCategoriaOs(filtro.Empresa, filtro.Revenda);
        }

        public SelRegistro ObterSelRegistroMotivoCancelamento(ScaObterSelRegistroVendedorRequest filtro)
        {
            return moduloBDParametro.ObterRegistroMotivoCancelamento(filtro.Empresa, filtro.Revenda);
        }
        #endregion

        #region Consultas Auxiliares Valores Default

        /// <summary>
        /// Builds fixed option lists in memory without a database call. Each integer or
        /// single-letter code is the value to store, and the text is its label.
        /// </summary>
        public ScaParametroValoresDefaultModel ObterValoresDefaultParametro()
        {
            return new ScaParametroValoresDefaultModel
            {
                ListaSecurityprotocol = new List<ScaCodigoIntDescricaoModel>
                {
                   new ScaCodigoIntDescricaoModel(0, "Plaintext"),
                   new ScaCodigoIntDescricaoModel(1, "Ssl"),
                   new ScaCodigoIntDescricaoModel(2, "SaslPlaintext"),
                   new ScaCodigoIntDescricaoModel(3, "SaslSsl")
                },

                ListaAutooffsetreset = new List<ScaCodigoIntDescricaoModel>
                {
                   new ScaCodigoIntDescricaoModel(0, "Latest"),
                   new ScaCodigoIntDescricaoModel(1, "Earliest"),
                   new ScaCodigoIntDescricaoModel(2, "Error")
                },

                ListaTopicoAtivo = new List<ScaCodigoDescricaoModel>
                {
                   new ScaCodigoDescricaoModel("P", "Produção"),
                   new ScaCodigoDescricaoModel("T", "Teste")
                }
            };
        }
        #endregion

        public int RetornaIntervaloIntegracaoKafka(IDbTransaction transaction = null)
        {
            return moduloBDParametro.RetornaIntervaloIntegracaoKafka(transaction);
        }

        /// <summary>
        /// Null or empty means the directory is not configured, so the check is skipped. A
        /// non-empty path must exist on the machine running this service, or a BeltaroException is
        /// thrown.
        /// </summary>
        private void ValidaDiretorio(string diretorio)
        {
            if (string.IsNullOrEmpty(diretorio)) return;

            if (!Directory.Exists(diretorio))
            {
                throw new BeltaroException($"Diretório inexistente: '{diretorio}'");
            }
        }

        /// <summary>
        /// A pair is rejected only when both paths are non-empty and exactly equal. The string
        /// comparison is case-sensitive and does not normalise paths, so "dir" and "dir/" count as
        /// different.
        /// </summary>
        private void ValidaDiretoriosIguais(string diretorio1, string diretorio2)
        {
            if (string.IsNullOrEmpty(diretorio1) || string.IsNullOrEmpty(diretorio2)) return;

            if (diretorio1 == diretorio2)
            {
                throw new BeltaroException($"O diretório '{diretorio1}' não pode ser cadastrado em mais de um parâmetro.");
            }
        }
        /// <summary>
        /// Existence checks run before the equality checks, so a missing directory is reported
        /// ahead of a duplicate. The first failure throws, and the remaining checks do not run.
        /// </summary>
        private void ValidaDiretorios(ScaParametroModel registro)
        {
            ValidaDiretorio(registro.DiretorioEntradaSftp);
            ValidaDiretorio(registro.DiretorioEntradaSftpLidos);
            ValidaDiretorio(registro.DiretorioSaidaSftp);
            ValidaDiretorio(registro.DiretorioSaidaSftpEnviados);

            ValidaDiretorio(registro.DirFalhaSftpWhi);
            ValidaDiretorio(registro.DirSaidaSftpEnviadosWhi);
            ValidaDiretorio(registro.DirSaidaSftpWhi);

            ValidaDiretorio(registro.CrmDirArquivosEnviar);
            ValidaDiretorio(registro.CrmDirArquivosEnviados);

            ValidaDiretorio(registro.DsmDiretorioEnviar);
            ValidaDiretorio(registro.DsmDiretorioEnviado);
            ValidaDiretorio(registro.DsmDiretorioEntradaRecebidos);
            ValidaDiretorio(registro.DsmDiretorioEntradaLidos);

            ValidaDiretorio(registro.BiFtpDiretorioArquivos);

            ValidaDiretorio(registro.ClawDirGerados);
            ValidaDiretorio(registro.ClawDirEnviados);
            ValidaDiretorio(registro.ClawDirRecebidos);

            ValidaDiretorio(registro.NpsOfVendasDiretorio);
            ValidaDiretorio(registro.NpsOfServicosDiretorio);
            ValidaDiretorio(registro.NpsDfDiretorio);

            // Equality is checked only between fields of the same group (SFTP entry/exit, Whi,
            // CRM, DSM, BI, Claw), not across groups.
            ValidaDiretoriosIguais(registro.DiretorioEntradaSftp, registro.DiretorioEntradaSftpLidos);
            ValidaDiretoriosIguais(registro.DiretorioEntradaSftp, registro.DiretorioSaidaSftp);
            ValidaDiretoriosIguais(registro.DiretorioEntradaSftp, registro.DiretorioSaidaSftpEnviados);
            ValidaDiretoriosIguais(registro.DiretorioEntradaSftpLidos, registro.DiretorioSaidaSftp);
            ValidaDiretoriosIguais(registro.DiretorioEntradaSftpLidos, registro.DiretorioSaidaSftpEnviados);
            ValidaDiretoriosIguais(registro.DirSaidaSftpEnviadosWhi, registro.DirFalhaSftpWhi);
            ValidaDiretoriosIguais(registro.DirSaidaSftpWhi, registro.DirFalhaSftpWhi);
            ValidaDiretoriosIguais(registro.DirSaidaSftpWhi, registro.DirSaidaSftpEnviadosWhi);
            ValidaDiretoriosIguais(registro.CrmDirArquivosEnviar, registro.CrmDirArquivosEnviados);
            ValidaDiretoriosIguais(registro.DsmDiretorioEnviar, registro.DsmDiretorioEnviado);
            ValidaDiretoriosIguais(registro.DsmDiretorioEntradaRecebidos, registro.DsmDiretorioEntradaLidos);
            // BiFtpDiretorioEnvio is only compared here; it is never checked for existence.
            ValidaDiretoriosIguais(registro.BiFtpDiretorioArquivos, registro.BiFtpDiretorioEnvio);

            ValidaDiretoriosIguais(registro.ClawDirGerados, registro.ClawDirEnviados);
            ValidaDiretoriosIguais(registro.ClawDirGerados, registro.ClawDirRecebidos);
            ValidaDiretoriosIguais(registro.ClawDirEnviados, registro.ClawDirRecebidos);
        }

        /// <summary>
        /// 'E' produces the entry-side directory text. Any other character, not just 'S', produces
        /// the exit-side text.
        /// </summary>
        public string DiretoriosLogCores(char indicadorEntradaSaida, ScaParametroModel parametro)
        {
            if (indicadorEntradaSaida == 'E')
            {
                return $"Diretórios Entrada SFTP: {parametro.CaminhoSftp} - {parametro.DiretorioEntradaSftp} - Download de: {parametro.DiretorioCoresEntrada} - Lidos: {parametro.DiretorioEntradaSftpLidos}";
            }
            else
            {
                return $"Diretórios Saída - Upload de: {parametro.DiretorioCoresSaida} - Enviados: {parametro.DiretorioSaidaSftpEnviados}  - SFTP: {parametro.CaminhoSftp} - {parametro.DiretorioSaidaSftp}";
            }
        }

        /// <summary>
        /// With no arguments, it reads the value for empresa 1, revenda 1.
        /// </summary>
        public ScaParametroValorSaintResult ObterValorSaint(int Empresa = 1, int Revenda = 1)
        {
            return moduloBDParametro.ObterValorSaint(Empresa, Revenda, null);
        }

        public string ObterNumeroDn(int Empresa, int Revenda)
        {
            return moduloBDParametro.ObterNumeroDn(Empresa, Revenda, null);
        }

        /// <summary>
        /// Fetches the current GOP value from SAINT using the first parameter row of the pair, then
        /// saves it to that row with the current timestamp.
        /// </summary>
        public void ObterAgendamentosValorGOP(int empresa, int revenda)
        {
            var getGopValor = new ScaParametroValorSaintRequest();
            // Only element 0 is used below, so at least one row must exist for the pair; an empty
            // list makes the indexing throw.
            var listaParametro = moduloBDParametro.ObterListaScaParametro(empresa.ToString(), revenda.ToString(), null);

            getGopValor.GetGOP = "GetGOP";

            getGopValor.UsuarioSaint = listaParametro[0].UsuarioSaint;
            getGopValor.SenhaSaint = listaParametro[0].SenhaSaint;

            // 'P' selects LinkWsProdSaint, and every other value selects LinkWsHomoSaint.
            if (listaParametro[0].AmbienteAtivoSaint == 'P')
            {
                getGopValor.LinkWsSaint = listaParametro[0].LinkWsProdSaint;
            }
            else
            {
                getGopValor.LinkWsSaint = listaParametro[0].LinkWsHomoSaint;
            }

            getGopValor.ValorSaint = listaParametro[0].ValorSaint;

            // ObterGepGOPValor throws if the link is blank or if SAINT returns an s_message, and
            // in that case nothing is saved.
            GetGOPValorSaintResult responseGopValor = this.ObterGepGOPValor(getGopValor);

            // The instance field registro carries the new value and date into the update, keyed by
            // the instance field identificadorRegistro.
            registro.ValorSaint = responseGopValor.GetGopValue;
            registro.DtaAtualizacaoValor = DateTime.Now;

            identificadorRegistro.Empresa = empresa;
            identificadorRegistro.Revenda = revenda;

            ScaParametroUpdateModel updateRequest = new ScaParametroUpdateModel(registro, identificadorRegistro);
            updateRequest = TrocarCodPorId(updateRequest) as ScaParametroUpdateModel;

            if (string.IsNullOrEmpty(updateRequest.CodTipoOrdemServico))
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.IdTipoOrdemServico.Value);
            }
            else
            {
                moduloTipoOs.VerificarTipoOrdemServico(registro.CodTipoOrdemServico);
            }

            new ScaParametroModulo().AlteraRegistroScaParametro(registro, identificadorRegistro);
        }

        /// <summary>
        /// Loads the SAINT link and credentials from the first parameter row, then processes each
        /// assistance entry returned by ObterListaSetGOPDealer.
        /// </summary>
        public void AtualizarListaBranca(int empresa, int revenda)
        {
            var atualizacaoListaBrancaGOP = new ScaCadAssistenceAtualizaListaRequest();
            // As in ObterAgendamentosValorGOP, element 0 is required, so an empty result throws.
            var listaParametro = moduloBDParametro.ObterListaScaParametro(empresa.ToString(), revenda.ToString());

            atualizacaoListaBrancaGOP.UsuarioSaint = listaParametro[0].UsuarioSaint;
            atualizacaoListaBrancaGOP.SenhaSaint = listaParametro[0].SenhaSaint;

            if (listaParametro[0].AmbienteAtivoSaint == 'P')
            {
                atualizacaoListaBrancaGOP.LinkWsSaint = listaParametro[0].LinkWsProdSaint;
            }
            else
            {
                atualizacaoListaBrancaGOP.LinkWsSaint = listaParametro[0].LinkWsHomoSaint;
            }

            var listaSetGOPDealer = ObterListaSetGOPDealer();

            // A single request object is reused: each iteration overwrites its per-entry fields,
            // while the link and credentials set above stay the same.
            foreach (var itemAtualizaListaBranca in listaSetGOPDealer)
            {
                atualizacaoListaBrancaGOP.CustomerID = itemAtualizaListaBranca.CustomerID;
                atualizacaoListaBrancaGOP.DealerId = itemAtualizaListaBranca.DealerId;
                atualizacaoListaBrancaGOP.IsHomeDealer = itemAtualizaListaBranca.IsHomeDealer;
                atualizacaoListaBrancaGOP.GOPValue = itemAtualizaListaBranca.GOPValue;
                atualizacaoListaBrancaGOP.GOPValidityDate = itemAtualizaListaBranca.GOPValidityDate;
                atualizacaoListaBrancaGOP.Remarks = itemAtualizaListaBranca.Remarks;
                atualizacaoListaBrancaGOP.IdAssistance = itemAtualizaListaBranca.IdAssistance;

                // The null-conditional treats a null result the same as an empty
                // SetGOPDealerSmessage. Either case stamps the entry's update date with
                // DateTime.Now; IdAssistance must be non-null or .Value throws.
                if (String.IsNullOrEmpty(AtualizaSetGOPDealerListaBranca(atualizacaoListaBrancaGOP)?.SetGOPDealerSmessage))
                {
                    this.AlteraDtaAtualizaScaniaScaCadAssistance(DateTime.Now, atualizacaoListaBrancaGOP.IdAssistance.Value);
                }
            }
        }

        public SetGOPDealerResult AtualizaSetGOPDealerListaBranca(ScaCadAssistenceAtualizaListaRequest atualizaSetGOPDealer)
        {
            new SetGOPDealerResult();

            var setGOPDealerRequest = new SAINTWebServiceReference.SetGOPDealerRequest();
            var setGOPDealerResponse = new SAINTWebServiceReference.SetGOPDealerResponse();

            if (!string.IsNullOrEmpty(setGOPDealerResponse.GetGOPDealerResult))
            {
                throw new BeltaroException("Não foi possível atualizar a Lista Branca GOP. Campo s_message: " + setGOPDealerResponse.GetGOPDealerResult, "", null, 400);
            }

            return null;
        }

        /// <summary>
        /// Calls the SAINT web service operation GetGOP at request.LinkWsSaint (the link of the
        /// active environment, read from SCA_PARAMETRO) and returns the GOP value it answers.
        /// UsuarioSaint/SenhaSaint, when given, go as HTTP basic credentials. A non-empty
        /// s_message from the service is an error.
        /// </summary>
        public GetGOPValorSaintResult ObterGepGOPValor(ScaParametroValorSaintRequest request)
        {
            // A blank link fails fast with status 400, before any WCF objects are created.
            if (string.IsNullOrWhiteSpace(request.LinkWsSaint))
            {
                throw new BeltaroException("Link do web service SAINT não informado nos parâmetros Scania.", "", null, 400);
            }

            // The security mode comes from the scheme and whether a user is given. For example,
            // "https…" gives Transport; "http…" with a user gives TransportCredentialOnly; "http…"
            // with no user gives None.
            var https = request.LinkWsSaint.StartsWith("https", StringComparison.OrdinalIgnoreCase);
            var comCredencial = !string.IsNullOrEmpty(request.UsuarioSaint);
            var binding = new System.ServiceModel.BasicHttpBinding(https
                ? System.ServiceModel.BasicHttpSecurityMode.Transport
                : (comCredencial ? System.ServiceModel.BasicHttpSecurityMode.TransportCredentialOnly : System.ServiceModel.BasicHttpSecurityMode.None));
            // Basic authentication is requested only when a user is present. With None mode and no
            // user, the transport stays anonymous.
            if (comCredencial)
            {
                binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Basic;
            }

            // The channel factory is built per call from the stored link, so changing the link in
            // the parameter row takes effect on the next call.
            var factory = new System.ServiceModel.ChannelFactory<SAINTWebServiceReference.SAINTWebServicesSoapType>(binding, new System.ServiceModel.EndpointAddress(request.LinkWsSaint));
            if (comCredencial)
            {
                factory.Credentials.UserName.UserName = request.UsuarioSaint;
                factory.Credentials.UserName.Password = request.SenhaSaint;
            }

            try
            {
                var canal = factory.CreateChannel();
                // The asynchronous proxy call is awaited synchronously, so the calling thread
                // blocks until SAINT answers or the call fails.
                var getGOPResponse = canal.GetGOPAsync(new SAINTWebServiceReference.GetGOPRequest()).GetAwaiter().GetResult();
                ((System.ServiceModel.IClientChannel)canal).Close();

                // The channel is closed before this check. A non-empty s_message becomes a 400
                // BeltaroException, and the finally block still closes the factory.
                if (!string.IsNullOrEmpty(getGOPResponse.s_message))
                {
                    throw new BeltaroException("Não foi possível obter o valor GOP no SAINT. Campo s_message: " + getGOPResponse.s_message, "", null, 400);
                }

                // GetGOPResult can only hold a null or empty s_message here, because any other
                // value threw above.
                return new GetGOPValorSaintResult
                {
                    GetGopValue = (double)getGOPResponse.GetGOPResult,
                    GetGOPResult = getGOPResponse.s_message
                };
            }
            finally
            {
                // A faulted factory must be aborted, since calling Close on a faulted
                // communication object throws and would hide the original exception.
                if (factory.State == System.ServiceModel.CommunicationState.Faulted)
                    factory.Abort();
                else
                    factory.Close();
            }
        }

        public List<ScaCadAssistenceAtualizaListaResult> ObterListaSetGOPDealer(IDbTransaction transaction = null)
        {
            return scaCadAssistanceBDModulo.ObterListaSetGOPDealer(transaction);
        }

        public string AlteraDtaAtualizaScaniaScaCadAssistance(DateTime dtaAtualizaScania, int idAssistance, IDbTransaction transaction = null)
        {
            return scaCadAssistanceBDModulo.AlteraDtaAtualizaIxranoScaCadAssistance(dtaAtualizaScania, idAssistance, transaction);
        }

        /// <summary>
        /// Copies only the Whi fields from the full parameter row. If no row exists for the key,
        /// reading from the null result throws.
        /// </summary>
        public ScaParametroWhiModel ObterRegistroScaParametroWhi(ScaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var parametro = moduloBDParametro.ObterRegistroScaParametro(identificadorRegistro, transaction);

            return new ScaParametroWhiModel
            {
                CaminhoSftpWhi = parametro.CaminhoSftpWhi,
                DirFalhaSftpWhi = parametro.DirFalhaSftpWhi,
                DirSaidaSftpEnviadosWhi = parametro.DirSaidaSftpEnviadosWhi,
                DirSaidaSftpWhi = parametro.DirSaidaSftpWhi,
                PortaComunicacaoSftpWhi = parametro.PortaComunicacaoSftpWhi,
                ProtocoloWhi = parametro.ProtocoloWhi,
                SenhaWhi = parametro.SenhaWhi,
                UsuarioSftpWhi = parametro.UsuarioSftpWhi,
                UsuarioWhi = parametro.UsuarioWhi,
                UtilizaIntegracaoWhi = parametro.UtilizaIntegracaoWhi,
                WebserviceGravacaoWhi = parametro.WebserviceGravacaoWhi,
                WebserviceLeituraWhi = parametro.WebserviceLeituraWhi,
            };
        }

        public int ObterProximoSequencialRr(ScaParametroBaseModel pFiltro)
        {
            return moduloBDParametro.ObterProximoSequencialRr(pFiltro);
        }

        public string AtualizaSequencialRr(ScaDadosAtualizacaoSequencialRr filtro)
        {
            return moduloBDParametro.AtualizaSequencialRr(filtro);
        }

        /// <summary>
        /// Collects every problem into one ExceptionList so the caller sees all missing fields at
        /// once, then calls RaiseBeltaroException with PreconditionFailed.
        /// </summary>
        public void VerificaParametrosCores(ScaParametroModel parametros, bool validaSFTP = true)
        {
            ExceptionList exceptionList = new ExceptionList();

            // A null model or an integration flag other than 'S' each add a single message, and
            // the field checks are skipped.
            if (parametros == null)
            {
                exceptionList.AddMessage("Parâmetros do CORES não configurados.");
            }
            else if (parametros.UtilizaIntegracaoCores != 'S')
            {
                exceptionList.AddMessage("Integração cores não está habilitado.");
            }
            else
            {
                // With validaSFTP false, the SFTP credential, port and path checks are skipped,
                // but the three local directories below are still required. For example, an empty
                // DiretorioCoresSaida alone yields one message.
                if (validaSFTP)
                {
                    if (String.IsNullOrEmpty(parametros.UsuarioSftp)) exceptionList.AddMessage("Não encontrou 'Usuário' nos parametros CORES.");
                    if (String.IsNullOrEmpty(parametros.SenhaSftp)) exceptionList.AddMessage("Não encontrou 'Senha' nos parametros CORES.");
                    if (!parametros.PortaComunicacaoSftp.HasValue) exceptionList.AddMessage("Não encontrou 'Porta' nos parametros CORES.");
                    if (String.IsNullOrEmpty(parametros.CaminhoSftp)) exceptionList.AddMessage("Não encontrou 'Caminho' nos parametros CORES.");
                    if (String.IsNullOrEmpty(parametros.DiretorioSaidaSftp)) exceptionList.AddMessage("Não encontrou 'Diretório de saída de arquivos' nos parametros CORES.");
                    if (String.IsNullOrEmpty(parametros.DiretorioEntradaSftp)) exceptionList.AddMessage("Não encontrou 'Diretório de entrada de arquivos' nos parametros CORES.");
                    if (String.IsNullOrEmpty(parametros.DiretorioSaidaSftpEnviados)) exceptionList.AddMessage("Não encontrou 'Diretório de saída - Arquivos enviados' nos parametros CORES.");
                }

                if (String.IsNullOrEmpty(parametros.DiretorioEntradaSftpLidos)) exceptionList.AddMessage("Não encontrou 'Diretório de entrada - Arquivos lidos' nos parametros CORES.");
                if (String.IsNullOrEmpty(parametros.DiretorioCoresSaida)) exceptionList.AddMessage("Não encontrou 'Diretório de saída de arquivos' nos parametros CORES.");
                if (String.IsNullOrEmpty(parametros.DiretorioCoresEntrada)) exceptionList.AddMessage("Não encontrou 'Diretório de entrada de arquivos' nos parametros CORES.");
            }

            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        #region Métodos priváveis
        /// <summary>
        /// Mutates and returns the same object. An empty code is first replaced with "N" on the
        /// record itself, and IdTipoOrdemServico is then set from the order type looked up by that
        /// code.
        /// </summary>
        private ScaParametroModel TrocarCodPorId(ScaParametroModel registro)
        {
            if (string.IsNullOrEmpty(registro.CodTipoOrdemServico))
            {
                registro.CodTipoOrdemServico = "N";
            }

            var filtro = new ScaCadTipoOrdemServicoCodModel { CodTipoOrdemServico = registro.CodTipoOrdemServico };
            // If no order type matches the code, the lookup result is null and reading its id
            // throws.
            var ordemServico = moduloTipoOs.ObterRegistroScaCadTipoOrdemServicoCod(filtro);

            registro.IdTipoOrdemServico = ordemServico.IdTipoOrdemServico;
            return registro;
        }

        public ScaParametroKafkaModel CarregaConfiguracaoKafka(ScaParametroKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBDKafka.ObterRegistroScaParametroKafka(identificadorRegistro, transaction);
        }

        public List<ScaIntegracaoKafka> ObterIntegracaoKafka(IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterIntegracaoKafka(transaction);
        }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Null or empty input is returned as-is, so a blank password stays blank instead of
        /// becoming Cript output.
        /// </summary>
        private string CriptografaSenha(string senha)
        {
            if (string.IsNullOrEmpty(senha) || senha.Length <= 0) { return senha; }

            return Utils.BeltaroUtilsComponentes.Cript(senha);
        }

        public string ObterSenhaSftpNpsOfVendas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaSftpNpsOfVendas(empresa, revenda, transaction);
        }

        public string ObterSenhaSftpNpsOfServicos(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaSftpNpsOfServicos(empresa, revenda, transaction);
        }

        public string ObterSenhaSftpNpsDf(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return moduloBDParametro.ObterSenhaSftpNpsDf(empresa, revenda, transaction);
        }
        #endregion

        /// <summary>
        /// Shared first step of the four create and alter methods. The directories are validated
        /// first, so a failure throws before any field is changed. Each listed password or client
        /// secret is then replaced in place with its Cript output, with blank values left as they
        /// are.
        /// </summary>
        private ScaParametroModel PreparaRegistro(ScaParametroModel registro)
        {
            ValidaDiretorios(registro);
            registro.SenhaSftpWhi = CriptografaSenha(registro.SenhaSftpWhi);
            registro.SenhaTokenDd = CriptografaSenha(registro.SenhaTokenDd);
            registro.SenhaSftp = CriptografaSenha(registro.SenhaSftp);
            registro.SenhaWhi = CriptografaSenha(registro.SenhaWhi);
            registro.SenhaSaint = CriptografaSenha(registro.SenhaSaint);
            registro.SenhaApivec = CriptografaSenha(registro.SenhaApivec);
            registro.CrmSenha = CriptografaSenha(registro.CrmSenha);
            registro.DsmSenha = CriptografaSenha(registro.DsmSenha);
            registro.BiFtpSenha = CriptografaSenha(registro.BiFtpSenha);
            registro.ClawSenha = CriptografaSenha(registro.ClawSenha);
            registro.CtApiContratoClientSec = CriptografaSenha(registro.CtApiContratoClientSec);
            registro.CtApiManutClientSec = CriptografaSenha(registro.CtApiManutClientSec);
            registro.CtApiManutSenha = CriptografaSenha(registro.CtApiManutSenha);
            registro.NpsOfVendasSenha = CriptografaSenha(registro.NpsOfVendasSenha);
            registro.NpsOfServicosSenha = CriptografaSenha(registro.NpsOfServicosSenha);
            registro.NpsDfSenha = CriptografaSenha(registro.NpsDfSenha);

            return registro;
        }
    }
}
