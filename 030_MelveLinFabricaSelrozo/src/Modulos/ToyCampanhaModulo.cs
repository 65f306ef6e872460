/*
 * Imports campaign prospects from the T-DOS lead service into TOY_CAMPANHA and
 * TOY_CAMPANHA_CLIENTE, and serves grid queries over those tables. GravaToyCampanhas calls
 * GetToyCampanhas, which loads dealer parameters and, per dealer, either takes data from the newer
 * lead module or calls the REST API and logs the call. ProcessarCampanhas groups the flat item
 * list into campaigns with their clients, and GravaCampanha inserts missing campaign headers and
 * clients with a resolved seller. All these methods share the instance fields
 * ParametrosCampanhaTDOS, MensagensErro and MensagensProcessado. Only GetToyCampanhas and
 * RegistrarCampanhaTdos reset those fields, so one of them must run before the methods that append
 * to the message lists.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Requests.Fabrica.Selrozo;
using MelveLin.DTO.Responses.Fabrica.Selrozo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;


using System.Linq.Expressions;
using Newtonsoft.Json;




namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Run state is kept in plain instance fields with no locking, so one instance should drive one
    /// import at a time.
    /// </summary>
    public class ToyCampanhaModulo : BaseModulo
    {

        /// <summary>
        /// Loaded by the public GetToyCampanhas(). ProcessarCampanhas reads it to map each item's
        /// DealerNumber back to an empresa and revenda, so it must be loaded before any processing.
        /// </summary>
        List<ToyParametroCampanhaTDosModel> ParametrosCampanhaTDOS;

        /// <summary>
        /// Callers append " and ..." filters after the closing "where TC.EMPRESA &gt; 0". The three
        /// subqueries count a campaign's clients: all, those with FICHA &gt; 0, and those with a
        /// null FICHA. With FICHA values 10, 0, null, null and 7 they give 5, 2 and 2, so a FICHA
        /// of 0 counts only in the total. The inner join hides campaigns whose origin has no
        /// CAC_ORIGEM_TRAFEGO row.
        /// </summary>
        private const string SQL_TOY_CAMPANHA = @"  select TC.EMPRESA,
                                                           TC.REVENDA,
                                                           TC.CAMPANHA,
                                                           TC.DES_CAMPANHA as DesCampanha,
                                                           TC.ORIGEM_TRAFEGO as OrigemTrafego,
                                                           COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego,
                                                           TC.DTA_CRIACAO as DtaCriacao,
                                                           (select count(0) 
                                                              from TOY_CAMPANHA_CLIENTE TCC 
                                                             where TCC.EMPRESA = TC.EMPRESA
                                                               and TCC.REVENDA = TC.REVENDA
                                                               and TCC.CAMPANHA = TC.CAMPANHA) as QtdTotal,
                                                           (select count(0) 
                                                              from TOY_CAMPANHA_CLIENTE TCC 
                                                             where TCC.EMPRESA = TC.EMPRESA
                                                               and TCC.REVENDA = TC.REVENDA
                                                               and TCC.CAMPANHA = TC.CAMPANHA
                                                               and TCC.FICHA > 0) as QtdFichasGeradas,
                                                           (select count(0) 
                                                              from TOY_CAMPANHA_CLIENTE TCC 
                                                             where TCC.EMPRESA = TC.EMPRESA
                                                               and TCC.REVENDA = TC.REVENDA
                                                               and TCC.CAMPANHA = TC.CAMPANHA
                                                               and TCC.FICHA is null) as QtdProspeccoesPendentes
                                                      from TOY_CAMPANHA TC
                                                     inner join CAC_ORIGEM_TRAFEGO COT on (COT.EMPRESA = TC.EMPRESA and COT.ORIGEM_TRAFEGO = TC.ORIGEM_TRAFEGO)
                                                     where TC.EMPRESA > 0 ";

        /// <summary>
        /// Holds one entry per dealer whose API call returned MensagemErro. It stays null until
        /// GetToyCampanhas or RegistrarCampanhaTdos runs, which is why GravaToyCampanhas checks it
        /// for null.
        /// </summary>
        private List<string> MensagensErro { get; set; }
        /// <summary>
        /// Summary lines appended by ProcessarCampanhas and GravaCampanha. GravaCampanha adds to it
        /// without a null check, so the list must already be created by one of the reset methods.
        /// </summary>
        private List<string> MensagensProcessado { get; set; }

        /// <summary>
        /// Runs the same import and discards the summary text. A 412 exception from
        /// GravaToyCampanhas still reaches the caller.
        /// </summary>
        public void ResgateCampanhas()
        {
            GravaToyCampanhas();
        }

        /// <summary>
        /// Fetches campaigns for every configured dealer and saves those on the older flow. It
        /// returns a summary of the imported prospects, or throws a BeltaroException with status
        /// 412 when any dealer's API call failed.
        /// </summary>
        public string GravaToyCampanhas()
        {
            // The returned list also holds campaigns of dealers on the newer flow. The loop below
            // saves only those of the other dealers.
            var campanhas = GetToyCampanhas();

            foreach (var Campanha in campanhas)
            {
                // A new module instance is created and the flow check runs again for each
                // campaign, not once per dealer.
                var leadsTdos = new Campanhas.ToyLeadsTDosCampanhasModulo();

                if (!leadsTdos.UtilizaLeadsTdos(Campanha.Empresa, Campanha.Revenda)) // Usa T-DOS ANTIGO
                    GravaCampanha(Campanha);
            }

            // Processed lines come first and error lines are appended after them. Campaigns of
            // dealers that did succeed are already saved before the throw.
            if (MensagensErro != null && MensagensErro.Count > 0)
            {
                MensagensProcessado.AddRange(MensagensErro);
                throw new ExceptionManager.BeltaroException(String.Join(Environment.NewLine, MensagensProcessado), "", null, 412, "", null);
            }

            // The fixed text is returned only when no step added a line. For example, there are no
            // dealer parameters, or every dealer is on the newer flow and had campaign items.
            if (MensagensProcessado != null && MensagensProcessado.Count > 0)
                return String.Join(Environment.NewLine, MensagensProcessado);
            else
                return "Nenhuma campanha encontrada!";
        }

        /// <summary>
        /// Resets the message lists and parameters for a new run, then chooses each dealer's data
        /// source. The private overload either uses the given data or fetches it.
        /// </summary>
        public List<ToyCampanhaClientes> GetToyCampanhas()
        {
            MensagensErro = new List<string>();
            MensagensProcessado = new List<string>();
            ParametrosCampanhaTDOS = ToyParametroModulo.RetornaParametrosEmpresasBuscaCampanhaTDOS();

            List<ToyCampanhaClientes> campanhas = new List<ToyCampanhaClientes>();
            var leadsTdos = new Campanhas.ToyLeadsTDosCampanhasModulo();

            foreach (var Parametros in ParametrosCampanhaTDOS)
            {
                // On the newer flow ManterLeads supplies the campaign data directly. A null result
                // skips that dealer and adds no error or summary line.
                if (leadsTdos.UtilizaLeadsTdos(Parametros.Empresa, Parametros.Revenda)) // Usa T-DOS API NOVA E PROCESSO NOVO TOY_CAMPANHA
                {
                    var Campanhas = leadsTdos.ManterLeads(Parametros.Empresa, Parametros.Revenda);

                    if (Campanhas != null)
                        campanhas.AddRange(GetToyCampanhas(Parametros, Campanhas));
                }
                else // Usa T-DOS ANTIGO
                {
                    // No data is passed, so the overload calls the REST API for this dealer.
                    campanhas.AddRange(GetToyCampanhas(Parametros));
                }
            }
            return campanhas;
        }

        /// <summary>
        /// When campanhas is null, the data is fetched from the dealer's service URL and key. Data
        /// passed in from the newer flow skips both the fetch and the event log.
        /// </summary>
        private List<ToyCampanhaClientes> GetToyCampanhas(ToyParametroCampanhaTDosModel parametros, ResultToyCampanhaDadosModel campanhas = null)
        {

            if (campanhas == null)
            {
                campanhas = ToyLeadRestApiModulo.GetCampanhaTDOS(parametros.UrlSvt, parametros.NumeroDN, parametros.KeyId);
                // The event is written before the error check, so failed calls are recorded as
                // well as successful ones.
                GravaEventoCampanhaTDOS(parametros, campanhas);

                // The check tests MensagemErro, but the text added to the list is
                // MensagemErroRetorno. On error this dealer contributes an empty list and
                // processing moves on to the next dealer.
                if (!String.IsNullOrEmpty(campanhas.MensagemErro))
                {
                    MensagensErro.Add(campanhas.MensagemErroRetorno);
                    return new List<ToyCampanhaClientes>(); // Encerra Processamento, caso tenha uma mensagem de erro
                }
            }

            return ProcessarCampanhas(parametros, campanhas);
        }


        /// <summary>
        /// Turns the flat item list into one ToyCampanhaClientes per run of equal (DealerNumber,
        /// OfertaId), each holding its clients. Group changes are detected only between adjacent
        /// items, which is why the sort below is needed.
        /// </summary>
        private List<ToyCampanhaClientes> ProcessarCampanhas(ToyParametroCampanhaTDosModel Parametros, ResultToyCampanhaDadosModel Campanhas)
        {
            List<ToyCampanhaClientes> CampanhasRetorno = new List<ToyCampanhaClientes>();

            bool possuiErro = false;
            if (Campanhas.Campanha == null)
                possuiErro = true;
            if (Campanhas.Campanha == null)
                possuiErro = true;
            // An empty result adds a summary line naming the dealer from Parametros, not any
            // dealer inside the items.
            if (Campanhas.Campanha?.Items == null || Campanhas.Campanha.Items.Count <= 0)
                possuiErro = true;

            if (possuiErro)
            {
                MensagensProcessado.Add($"Nenhuma campanha encontrada para o Dealer:[{ToyParametroModulo.ObterNumeroDN(Parametros.Empresa, Parametros.Revenda)}]!");
                return CampanhasRetorno;
            }

            // Sorting makes equal keys adjacent. Items with offers 2, 1, 2 for one dealer become
            // 1, 2, 2, giving two campaigns with one and two clients. Without the sort, offer 2
            // would produce two separate campaign objects.
            Campanhas.Campanha.Items = Campanhas.Campanha.Items.OrderBy(x => x.DealerNumber).ThenBy(x => x.OfertaId).Select(x => x).ToList();

            // One instance serves every origin lookup in this call.
            var midiasService = new CacOrigemTrafegoModulo();

            // idCampanha and DealerNumber hold the key of the current group. Midia caches the last
            // media code so the origin lookup repeats only when the code changes. empresa and
            // revenda start from Parametros and are replaced on each dealer change.
            long idCampanha = 0;
            int DealerNumber = 0;
            string Midia = "";
            int OrigemTrafego = 0;
            int empresa = Parametros.Empresa;
            int revenda = Parametros.Revenda;

            // A placeholder that the first item replaces when it opens its group.
            ToyCampanhaClientes campanhaDB = new ToyCampanhaClientes();

            foreach (var Campanha in Campanhas.Campanha.Items)
            {
                try
                {

                    // The lookup compares NumeroDN with the item's dealer number as text. First()
                    // throws when that dealer has no parameters, and the catch then skips the
                    // item. DealerNumber is updated only further down, so each later item of that
                    // unknown dealer fails the same way.
                    if (DealerNumber != Campanha.DealerNumber)
                    {
                        var parametrosCampanha = ParametrosCampanhaTDOS.Where(x => x.NumeroDN == Campanha.DealerNumber.ToString());

                        empresa = parametrosCampanha.First().Empresa;
                        revenda = parametrosCampanha.First().Revenda;
                        // Clearing Midia forces a new origin lookup, because origins are resolved
                        // per empresa.
                        Midia = "";
                    }

                    if (Midia != Campanha.CodigoMidiaAtracao)
                    {
                        Midia = Campanha.CodigoMidiaAtracao;
                        // Resolves the traffic origin from the media code and name for the current
                        // empresa. The result is reused by every following item with the same
                        // code.
                        OrigemTrafego = midiasService.ObterOrigemTrafego(empresa, Campanha.CodigoMidiaAtracao, Campanha.NomeMidiaAtracao);
                    }

                    // A new campaign opens when either the offer or the dealer changes. Its
                    // DtaCriacao is the import time, not a value from the API.
                    if (idCampanha != Campanha.OfertaId.ToLong() || DealerNumber != Campanha.DealerNumber)
                    {
                        campanhaDB = new ToyCampanhaClientes();
                        campanhaDB.Clientes = new();
                        idCampanha = Campanha.OfertaId.ToLong();
                        DealerNumber = Campanha.DealerNumber;
                        campanhaDB.Empresa = empresa;
                        campanhaDB.Revenda = revenda;
                        campanhaDB.Campanha = idCampanha;
                        campanhaDB.DesCampanha = Campanha.OfertaDesc;
                        campanhaDB.OrigemTrafego = OrigemTrafego;
                        campanhaDB.DtaCriacao = DateTime.Now;
                        CampanhasRetorno.Add(campanhaDB);
                    }
                    // Each item becomes one client of the current campaign, with TipoInteresse
                    // 'N'. Vendedor is left unset here; GravaCampanha resolves it from
                    // VendedorCPF.
                    ImportacaoToyCampanhaClienteModel Cliente = new ImportacaoToyCampanhaClienteModel();
                    Cliente.Empresa = empresa;
                    Cliente.Revenda = revenda;
                    Cliente.Campanha = idCampanha;
                    Cliente.OrigemTrafego = OrigemTrafego;
                    Cliente.NomeCliente = Campanha.ClienteNome;
                    Cliente.Telefone = Campanha.ClienteTel;
                    Cliente.Celular = Campanha.ClienteMobile;
                    Cliente.Cpf = Campanha.ClienteCPF;
                    Cliente.Email = Campanha.ClienteMail;
                    Cliente.DtaCriacao = DateTime.Now;
                    Cliente.TipoInteresse = Convert.ToChar("N");
                    Cliente.VendedorCPF = Campanha.VendedorCPF;
                    campanhaDB.Clientes.Add(Cliente);
                }
                catch (Exception e)
                {
                    var err = $"Erro ao processar DealerNumber: {Campanha.DealerNumber}; OfertaId: {Campanha.OfertaId}; ClienteCPF: {Campanha.ClienteCPF} - ";
                    // The exception text is cut to at most 250 characters, without line breaks.
                    err += $"Erro: {e.ToString().Truncate(250).Replace("\r", "").Replace("\n", "")}";

                    ToyListaEventosModulo Eventos = new ToyListaEventosModulo(null);
                    Eventos.GravarToyListaEventos(
                        new ToyListaEventosModel()
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Evento = "CTD",
                            DtaEvento = DateTime.Now,
                            DtaPrimeiroEnvio = DateTime.Now,
                            DtaUltimoEnvio = DateTime.Now,
                            Status = "E",
                            Tentativas = 1,
                            CodErro = "DN_INVALIDO",
                            DescErro = err
                        });
                    continue; // Segue processamento.. desconsiderado o item.
                }
            }

            return CampanhasRetorno;
        }

        /// <summary>
        /// Inserts the campaign header if it is missing, then inserts each client not yet stored
        /// for the same empresa, revenda, campaign and CPF. It finishes by adding one summary line
        /// to MensagensProcessado.
        /// </summary>
        private void GravaCampanha(ToyCampanhaClientes campanha)
        {
            // An existing header is kept as it is, but new clients are still added to it.
            if (!ExisteRegistro(campanha.Empresa, campanha.Revenda, campanha.Campanha))
            {
                ToyCampanhaModel Campanha =
                    new ToyCampanhaModel()
                    {
                        Empresa = campanha.Empresa,
                        Revenda = campanha.Revenda,
                        Campanha = campanha.Campanha,
                        DesCampanha = campanha.DesCampanha,
                        OrigemTrafego = campanha.OrigemTrafego,
                        DtaCriacao = campanha.DtaCriacao,
                        NewLeadId = campanha.NewLeadId
                    };
                PostToyCampanha(Campanha);
            }

            ToyCampanhaClienteModulo ClienteService = new ToyCampanhaClienteModulo();

            int QtdRegClientes = 0;

            // A per-call cache keyed by empresa, revenda and seller CPF. Three new clients with
            // the same VendedorCPF cause one ObterVendedor call, and the other two reuse its
            // result.
            List<ImportacaoToyCampanhaClienteModel> Vendedores = new List<ImportacaoToyCampanhaClienteModel>();

            foreach (var Cliente in campanha.Clientes)
            {
                if (!ClienteService.ExisteRegistro(Cliente.Empresa, Cliente.Revenda, Cliente.Campanha, Cliente.Cpf))
                {
                    var vendedorExistente = Vendedores.Where(x => x.Empresa == Cliente.Empresa && x.Revenda == Cliente.Revenda && x.VendedorCPF == Cliente.VendedorCPF);
                    if (vendedorExistente.FirstOrDefault() != null)
                        Cliente.Vendedor = vendedorExistente.First().Vendedor;
                    else
                    {
                        Cliente.Vendedor = ObterVendedor(Cliente.Empresa, Cliente.Revenda, Cliente.VendedorCPF);
                        Vendedores.Add(new ImportacaoToyCampanhaClienteModel()
                        {
                            Empresa = Cliente.Empresa,
                            Revenda = Cliente.Revenda,
                            VendedorCPF = Cliente.VendedorCPF,
                            Vendedor = Cliente.Vendedor
                        });
                    }

                    ToyCampanhaClienteModel ClienteCampanha =
                        new ToyCampanhaClienteModel()
                        {
                            Empresa = Cliente.Empresa,
                            Revenda = Cliente.Revenda,
                            Campanha = Cliente.Campanha,
                            OrigemTrafego = Cliente.OrigemTrafego,
                            NomeCliente = Cliente.NomeCliente,
                            Cpf = Cliente.Cpf,
                            Telefone = Cliente.Telefone,
                            Celular = Cliente.Celular,
                            Email = Cliente.Email,
                            TipoInteresse = Cliente.TipoInteresse,
                            Vendedor = Cliente.Vendedor,
                            DtaCriacao = Cliente.DtaCriacao
                        };
                    // Only inserted clients are counted. Clients found by ExisteRegistro are
                    // skipped silently.
                    ClienteService.PostToyCampanhaCliente(ClienteCampanha);
                    QtdRegClientes++;
                }
            }

            // When every client already existed, the line reads "Nenhuma campanha encontrada",
            // even though the campaign header is stored.
            if (QtdRegClientes > 0)
                MensagensProcessado.Add($"Dealer:[{ToyParametroModulo.ObterNumeroDN(campanha.Empresa, campanha.Revenda)}] Campanha:[{campanha.Campanha} - {campanha.DesCampanha}], foram importadas [{QtdRegClientes}] prospecções!");
            else
            {

                var nroConc = ToyParametroModulo.ObterNumeroDN(campanha.Empresa, campanha.Revenda);
                MensagensProcessado.Add("Nenhuma campanha encontrada para o Dealer:[" + nroConc + "]!");

            }
        }

        /// <summary>
        /// The colon placeholders are filled from Obj's properties of the same names. On failure
        /// the message is rethrown as an ArgumentException, and the original exception is not
        /// attached.
        /// </summary>
        public void PostToyCampanha(ToyCampanhaModel Obj)
        {
            try
            {
                var insert = "insert into TOY_CAMPANHA (EMPRESA,  REVENDA,  CAMPANHA,  DES_CAMPANHA, ORIGEM_TRAFEGO, DTA_CRIACAO, NEW_LEAD_ID)" +
                    @"                                 values (:Empresa, :Revenda, :Campanha, :DesCampanha, :OrigemTrafego, :DtaCriacao, :NewLeadId)";
                Conexao.GetInstance().ManipulasiData<ToyCampanhaModel>(insert, Obj);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Falha ao gravar campanha T-DOS na TOY_CAMPANHA. " + ex.Message);
            }
        }

        /// <summary>
        /// True when at least one TOY_CAMPANHA row has the same empresa, revenda and campaign
        /// number; the values are written directly into the SQL text.
        /// </summary>
        private bool ExisteRegistro(int Empresa, int Revenda, long Campanha)
        {
            var count = $"select count(0) from TOY_CAMPANHA where EMPRESA = {Empresa} and Revenda = {Revenda} and CAMPANHA = {Campanha}";
            return Conexao.GetInstance().GetScalar<int>(count) > 0;
        }

        /// <summary>
        /// Looks up the seller by CPF with the flag 'S'. A result of 0 means none was found, and
        /// then a seller is taken from ObterNovoVendedorCampanhaTDOS for that dealer.
        /// </summary>
        private int ObterVendedor(int Empresa, int Revenda, long VendedorCPF)
        {
            var vendedores = new FatVendedorModulo();
            var vendedorId = vendedores.ObterVendedor(Empresa, Revenda, VendedorCPF, Convert.ToChar("S"));

            if (vendedorId == 0)
                vendedorId = vendedores.ObterNovoVendedorCampanhaTDOS(Empresa, Revenda);

            return vendedorId;
        }

        /// <summary>
        /// Writes a CTD event with status O when MensagemErro is empty and E otherwise. It then
        /// stores the response in the XML table, either the campaign as JSON or the error text. The
        /// request field only names the dealer number.
        /// </summary>
        private void GravaEventoCampanhaTDOS(ToyParametroCampanhaTDosModel Integracao, ResultToyCampanhaDadosModel Resultado)
        {
            ToyListaEventosModel Evento =
               new ToyListaEventosModel()
               {
                   Empresa = Integracao.Empresa,
                   Revenda = Integracao.Revenda,
                   Evento = "CTD",
                   DtaEvento = DateTime.Now,
                   DtaPrimeiroEnvio = DateTime.Now,
                   DtaUltimoEnvio = DateTime.Now,
                   Status = String.IsNullOrEmpty(Resultado.MensagemErro) ? "O" : "E",
                   Tentativas = 1,
                   CodErro = null,
                   DescErro = Resultado.MensagemErro
               };

            ToyListaEventosModulo EventosService = new ToyListaEventosModulo(null);
            int IdEvento = EventosService.GravarToyListaEventos(Evento);

            ToyListaEventosXMLModel EventoXml =
                new ToyListaEventosXMLModel()
                {
                    IdEvento = IdEvento,
                    Request = "EVENTO SEM XML.  Dealer number: " + Integracao.NumeroDN,
                    Response = (Resultado.Campanha != null) ? Newtonsoft.Json.JsonConvert.SerializeObject(Resultado.Campanha) : Resultado.MensagemErro
                };

            new Fabrica.Selrozo.Modulos.ToyListaEventosXMLModulo().GravarToyListaEventosXML(EventoXml);

            // Only a successful call updates the earlier events of this dealer and type, using the
            // new event id. Empresa and Revenda come from Integracao, so .Value has a value here.
            if (Evento.Status == "O")
            {
                ToyListaEventosAtualizaStatusModel ListaEventosAtualizaStatus =
                    new ToyListaEventosAtualizaStatusModel()
                    {
                        Empresa = Evento.Empresa.Value,
                        Revenda = Evento.Revenda.Value,
                        Evento = Evento.Evento,
                        Id = IdEvento
                    };
                EventosService.AtualizaStatusEventosAnteriores(ListaEventosAtualizaStatus);
            }
        }

        /// <summary>
        /// Adds one condition per filter that is set. Zero or negative numbers and null dates mean
        /// no filter. Only DesCampanha is passed as a bound parameter; the other values are written
        /// into the SQL text.
        /// </summary>
        public List<GridToyCampanhaModel> ObterToyCampanha(FiltrosToyCampanhaModel Filtros)
        {
            var where = "";
            string banco = Conexao.BancoDados();

            if (Filtros.Empresa > 0)
                where += $" and TC.EMPRESA = {Filtros.Empresa}";
            if (Filtros.Revenda > 0)
                where += $" and TC.REVENDA = {Filtros.Revenda}";

            // A null campaign becomes 0 and is ignored, like non-positive values.
            if (Filtros.Campanha.GetValueOrDefault(0) > 0)
                where += $" and TC.CAMPANHA = {Filtros.Campanha}";
            if (!String.IsNullOrEmpty(Filtros.DesCampanha))
                where += " and TC.DES_CAMPANHA like :DesCampanha";

            if (Filtros.OrigemTrafego > 0)
                where += $" and TC.ORIGEM_TRAFEGO = {Filtros.OrigemTrafego}";

            // Dates are widened to whole days: the start to 00:00:00 and the end to 23:59:59. A
            // DtaFim at 14:30 therefore still includes campaigns created later that evening.
            // DataHoraPSql formats the literal for the database type in banco.
            if (Filtros.DtaIni != null && Filtros.DtaFim != null)
            {
                where += " and TC.DTA_CRIACAO between "
                      + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaIni.Value.Year, Filtros.DtaIni.Value.Month, Filtros.DtaIni.Value.Day, 0, 0, 0), banco)
                      + " \n                                                         and "
                      + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaFim.Value.Year, Filtros.DtaFim.Value.Month, Filtros.DtaFim.Value.Day, 23, 59, 59), banco);
            }
            else
            {
                if (Filtros.DtaIni != null)
                    where += " and TC.DTA_CRIACAO >= " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaIni.Value.Year, Filtros.DtaIni.Value.Month, Filtros.DtaIni.Value.Day, 0, 0, 0), banco);
                if (Filtros.DtaFim != null)
                    where += " and TC.DTA_CRIACAO <= " + CNPUtils.DataHoraPSql(new DateTime(Filtros.DtaFim.Value.Year, Filtros.DtaFim.Value.Month, Filtros.DtaFim.Value.Day, 23, 59, 59), banco);
            }

            var commandText = SQL_TOY_CAMPANHA + where;

            // The "%" suffix makes it a prefix match. The parameter object is passed only when the
            // :DesCampanha placeholder was added.
            return DbContext.ObterLista<GridToyCampanhaModel>(commandText, String.IsNullOrEmpty(Filtros.DesCampanha) ? null : (object)new { DesCampanha = Filtros.DesCampanha + "%" });
        }

        /// <summary>
        /// Reads the campaign header with the base query, then the per-seller counts. The same
        /// where text works in both queries because both alias their main table as TC.
        /// </summary>
        public VendedorToyCampanhaModel ObterVendedoresToyCampanhas(int Empresa, int Revenda, long Campanha)
        {
            var where = $" and TC.EMPRESA = {Empresa}" +
                        $"\n                                    and TC.REVENDA = {Revenda}" +
                        $"\n                                    and TC.CAMPANHA = {Campanha}";

            var commandText = SQL_TOY_CAMPANHA + where;
            var Campanhas = Conexao.GetInstance().Obter<VendedorToyCampanhaModel>(commandText, true);

            // DISTINCT leaves one row per seller, because every column depends only on the seller
            // key. The inner join with FAT_VENDEDOR drops clients whose seller has no row there,
            // and the counts mirror the base query's total, generated and pending split.
            commandText = @"select DISTINCT TC.VENDEDOR,
                           FV.NOME as VendedorNome,
                           (select count(0)
                              from TOY_CAMPANHA_CLIENTE TCC
                             where TCC.EMPRESA = TC.EMPRESA
                               and TCC.REVENDA = TC.REVENDA
                               and TCC.CAMPANHA = TC.CAMPANHA
                               and TCC.VENDEDOR = TC.VENDEDOR) as VededorQtdTotal,
                           (select count(0)
                              from TOY_CAMPANHA_CLIENTE TCC
                             where TCC.EMPRESA = TC.EMPRESA
                               and TCC.REVENDA = TC.REVENDA
                               and TCC.CAMPANHA = TC.CAMPANHA
                               and TCC.VENDEDOR = TC.VENDEDOR
                               and TCC.FICHA > 0) as VendedorQtdFichasGeradas,
                           (select count(0)
                              from TOY_CAMPANHA_CLIENTE TCC
                             where TCC.EMPRESA = TC.EMPRESA
                               and TCC.REVENDA = TC.REVENDA
                               and TCC.CAMPANHA = TC.CAMPANHA
                               and TCC.VENDEDOR = TC.VENDEDOR
                               and TCC.FICHA is null) as VendedorQtdProspPendentes
                     from TOY_CAMPANHA_CLIENTE TC
                    inner join FAT_VENDEDOR FV on (FV.EMPRESA = TC.EMPRESA and FV.REVENDA = TC.REVENDA and FV.VENDEDOR = TC.VENDEDOR)
                    where TC.EMPRESA > 0 ";

            commandText += where;

            Campanhas.Vendedores = Conexao.GetInstance().ObterLista<VendedorToyCampanhaClienteModel>(commandText, true);

            return Campanhas;
        }

        /// <summary>
        /// Lists the active origins with a media type that this dealer's campaigns use. The empresa
        /// and revenda are written into the SQL text, and the list is sorted by description.
        /// </summary>
        public List<CacOrigemTrafegoModel> SelecionarOrigemTrafego(int Empresa, int Revenda)
        {
            var commandText = $@"Select COT.EMPRESA as empresa,
                                          COT.ORIGEM_TRAFEGO as origemTrafego,
                                          COT.DES_ORIGEM_TRAFEGO as desOrigemTrafego,
                                          COT.TIPO_MIDIA as tipo_midia
                                     from CAC_ORIGEM_TRAFEGO COT
                                    inner join TOY_CAMPANHA TC on (TC.EMPRESA = COT.EMPRESA and TC.REVENDA = {Revenda} and TC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO)
                                    where COT.EMPRESA = {Empresa}
                                      and COT.TIPO_MIDIA is not null
                                      and (COT.INATIVO_CONSULTAS is null or COT.INATIVO_CONSULTAS = 'N')
                                    order by COT.DES_ORIGEM_TRAFEGO ";

            var origens = new List<CacOrigemTrafegoModel>() { new CacOrigemTrafegoModel() { empresa = Empresa, origemTrafego = -1, desOrigemTrafego = "TODOS" } };
            origens.AddRange(MelveLin.Utils.Conexao.GetInstance().ObterLista<CacOrigemTrafegoModel>(commandText, false));
            return origens;
        }

        /// <summary>
        /// Saves one lead from the newer T-DOS flow as a campaign with a single client and returns
        /// it. The message lists are reset here because GravaCampanha appends to
        /// MensagensProcessado.
        /// </summary>
        public ToyCampanhaClientes RegistrarCampanhaTdos(int empresa, int revenda, ToyGetLeadTdosResponse campanha)
        {
            var origensService = new CacOrigemTrafegoModulo();
            MensagensErro = new List<string>();
            MensagensProcessado = new List<string>();

            int origemTrafego;

            // The origin comes from the lead's media code. Without one, it falls back to the
            // dealer's contact-form origin.
            if (!string.IsNullOrEmpty(campanha.MidiaAtracao))
                origemTrafego = origensService.ObterOrigemTrafego(empresa, campanha.MidiaAtracao);
            else
            {

                var toyLeadsEntrada = new ToyLeadsEntradaModulo();
                origemTrafego = toyLeadsEntrada.FormaContatoLeadTdos(empresa, revenda);

            }

            var campanhaService = new Campanhas.ToyLeadsTDosCampanhasModulo();
            // The campaign number is resolved by the lead campaign module from the lead Id.
            var idCampanha = campanhaService.ObterIdTdosCampanha(empresa, revenda, campanha.Id);

            // IdVendedor fills both VendedorCPF and Vendedor. GravaCampanha replaces Vendedor for
            // each client it inserts, resolving it from VendedorCPF.
            var campanhaItem = new ImportacaoToyCampanhaClienteModel
            {
                Empresa = empresa,
                Revenda = revenda,
                VendedorCPF = campanha.IdVendedor.ToLong(),
                Campanha = idCampanha,
                OrigemTrafego = origemTrafego,
                Vendedor = campanha.IdVendedor.ToInt(),
                NomeCliente = campanha.NomeCompleto,
                Telefone = campanha.Telefone,
                Celular = campanha.Celular,
                Email = campanha.Email,
                TipoInteresse = 'N',
                Cpf = campanha.CpfCnpj.ToLong(),
                DtaCriacao = campanha.DataCriacao.ToDate()
            };

            var clientes = new List<ImportacaoToyCampanhaClienteModel>
            {
                campanhaItem
            };

            // Only the first offer's campaign name is used, with "Campanha T-DOS" as the fallback.
            // A null or empty offer list also falls back to that name.
            var desCampanha = campanha.Ofertas?.ListaOfertas?.FirstOrDefault()?.Campanha ?? "Campanha T-DOS";

            // NewLeadId carries the lead Id into TOY_CAMPANHA only when GravaCampanha inserts a
            // new header.
            var result = new ToyCampanhaClientes
            {
                Empresa = empresa,
                Revenda = revenda,
                Campanha = idCampanha,
                DesCampanha = desCampanha,
                OrigemTrafego = origemTrafego,
                DtaCriacao = campanha.DataCriacao.ToDate(),
                Clientes = clientes,
                NewLeadId = campanha.Id
            };

            // The result is returned even when the client already existed and nothing was
            // inserted.
            GravaCampanha(result);

            return result;
        }

        /// <summary>
        /// True when any campaign client of this dealer already references the given FICHA.
        /// </summary>
        public bool ExisteCampanha(int empresa, int revenda, long idFicha)
        {
            var cmmText = @"SELECT COUNT(*) FROM TOY_CAMPANHA_CLIENTE WHERE EMPRESA = :empresa AND REVENDA = :revenda AND FICHA = :idFicha";
            var parametros = new { empresa, revenda, idFicha };

            return DbContext.ExecuteScalar<int>(cmmText, parametros) > 0;
        }

        /// <summary>
        /// Looks up a campaign whose description equals idToy for the dealer. If one is found its
        /// number is returned; otherwise a new number is generated.
        /// </summary>
        private long ObterIdTdosCampanha(int empresa, int revenda, string idToy)
        {
            long id = 0;

            var cmmText = @"SELECT TYC.EMPRESA,TYC.REVENDA,TYC.CAMPANHA 
                                            ,TYC.DES_CAMPANHA  AS DesCampanha
                                            , TYC.ORIGEM_TRAFEGO  AS OrigemTrafego
                                            , TYC.DTA_CRIACAO  AS DtaCriacao 
                        FROM TOY_CAMPANHA TYC
                        WHERE TYC.EMPRESA = :empresa
	                        AND TYC.REVENDA = :revenda
	                        AND TYC.DES_CAMPANHA = :idToy";

            var parametros = new { empresa, revenda, idToy };
            var result = DbContext.Obter<ToyCampanhaModel>(cmmText, parametros);

            if (result is null)
            {
                id = GeraIdCampanha(empresa, revenda);
            }
            else
            {
                id = result.Campanha;
            }

            return id;
        }

        /// <summary>
        /// Returns the dealer's highest campaign number plus one, using COALESCE so a dealer with
        /// no campaigns gets 1. A maximum of 41 gives 42. GER_DBVERSAO is only the FROM source for
        /// the scalar, and the number is not reserved until a campaign is inserted.
        /// </summary>
        private long GeraIdCampanha(int empresa, int revenda)
        {
            var cmmText = @"SELECT COALESCE((SELECT MAX(CAMPANHA) FROM TOY_CAMPANHA WHERE EMPRESA = :empresa AND REVENDA = :revenda ),0) NRO_SEQUENCIA FROM GER_DBVERSAO";
            var parametros = new { empresa, revenda };

            var id = DbContext.ExecuteScalar<long>(cmmText, parametros) + 1;
            return id;
        }
    }

}
