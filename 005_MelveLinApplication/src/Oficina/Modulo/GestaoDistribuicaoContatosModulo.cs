/*
 * Finds vehicles and their current owners to contact, and turns a chosen list into contact records
 * assigned to salespeople. Each search validates its request, throws one BeltaroException that
 * lists every missing field, builds SQL with an empresa/revenda clause from CNPUtils, adds
 * optional filters and runs it through DbContext. Some searches then mark rows with Excluido "S"
 * and drop them. EncaminharContatos validates, loads vendor lists with their daily counts and
 * passes them to EncaminharCicloKmOuRetencao, which writes the contacts. Instance fields such as
 * Sql, Marca and the client codes carry state between these steps within one call.
 */
using CurlThin.Helpers;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Each public search refreshes the brand, client and module fields it needs from its own
    /// request before building SQL, so these fields hold whatever the most recent call on this
    /// instance left. Inicializa creates the helper modules that take no request data. The revenda
    /// module and the periodic-items module are created per call, because their constructors take
    /// the request's empresa and revenda.
    /// </summary>
    public class GestaoDistribuicaoContatosModulo : BaseModulo
    {
        /// <summary>
        /// SQL text shared by ConsultaCicloDeVida, EncaminharCicloKmOuRetencao,
        /// ObterListaContatosAtualizacaoKM and ContatoAtivoAberto. Each of them overwrites it, so a
        /// query must be executed before another of these methods is called. ConsultaCicloDeVida
        /// runs its list query before the loop that calls ContatoAtivoAberto.
        /// </summary>
        private string Sql;
        /// <summary>
        /// Brand code and brand type of the revenda, read in ConsultaCicloDeVida and tested there
        /// to choose how GrupoManutencao maps to FICHA.GRUPO_MANUTENCAO.
        /// </summary>
        string Marca, TipoMarca;
        /// <summary>
        /// Client codes written into the NOT IN list of several queries, so the revenda's own
        /// client and the client used for unidentified agenda entries never appear as contact
        /// targets. ILcAgendaClienteNaoIdentificado is set to 0 when the parameter lookup returns
        /// null, so its slot in that list is never left blank.
        /// </summary>
        int? ClienteRevenda;
        int? ILcAgendaClienteNaoIdentificado;
        /// <summary>
        /// Flags read from OfiCicloTabPeriodicosItensModulo in ConsultaCicloDeVida. The second
        /// grupo de manutenção switch adds its filter only when both are true.
        /// </summary>
        bool ApolloVW;
        bool MostrarParametrosVW;
        /// <summary>
        /// Contact origin chosen in EncaminharContatos from the selection type: 'R' for lifecycle,
        /// 'K' for mileage and 'N' for vehicle selection. It goes to BuscaQtdContatos, so the daily
        /// counts are kept per origin, and to IncluiContato. spvDescricao holds the campaign
        /// description, or the free description when no campaign applies.
        /// </summary>
        private char spvOrigem;
        private string spvDescricao;

        /// <summary>
        /// Helper modules shared by the methods below. The parameter, contact, vendor, calendar and
        /// campaign modules are created once in Inicializa. _moduloRevenda and
        /// _ofiCicloTabPerItensModulo are replaced on every call that needs them.
        /// </summary>
        private CacParametroModulo _cacParametroModulo { get; set; }
        private CacContatoModulo _cacContatoModulo { get; set; }
        private MelveLin.Geral.Modulos.GerRevendaModulo _moduloRevenda { get; set; }
        private MelveLin.Oficina.Modulo.OfiCicloTabPeriodicosItensModulo _ofiCicloTabPerItensModulo { get; set; }
        private FatVendedorModulo _fatVendedorModulo { get; set; }
        private GerCalendario _gerCalendario { get; set; }
        private CacCampanhaModulo _cacCampanhaModulo { get; set; }

        /// <summary>
        /// Called from the constructor. BancoDados, read here from ConexaoDat, decides how
        /// CNPUtils.DataPSql writes date literals and which dialect of the latest-contact query
        /// EncaminharCicloKmOuRetencao builds.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            _cacParametroModulo = new CacParametroModulo();
            _cacContatoModulo = new CacContatoModulo();
            _fatVendedorModulo = new FatVendedorModulo();
            _gerCalendario = new GerCalendario();
            _cacCampanhaModulo = new CacCampanhaModulo();
            BancoDados = ConexaoDat.BancoDados;
        }


        /// <summary>
        /// The field initializer runs before the constructor body, so the value Inicializa assigns
        /// replaces String.Empty. mensagem collects validation text in ConsultaCicloDeVida and
        /// EncaminharContatos, and both reset it first; the other methods declare a local of the
        /// same name instead.
        /// </summary>
        string BancoDados = String.Empty;
        string mensagem = "";



        /// <summary>
        /// DbContext, used by every query here, is inherited from BaseModulo, which receives the
        /// context passed in; Inicializa then builds the helper modules.
        /// </summary>
        public GestaoDistribuicaoContatosModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext);
        }

        #region Consulta
        /// <summary>
        /// Consulta Ciclo de Vida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public IList<DistribuicaoContatosResponse> ConsultaCicloDeVida(ConsultarCicloVidaRequest request)
        {
            // Every check runs before anything is thrown, so the user sees all missing fields in
            // one message rather than one at a time.
            mensagem = "";
            if (String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                mensagem += "\r\n - Empresa/Revenda";
            }
            if (request.DataPrevistaInicial == null)
            {
                mensagem += "\r\n - Data Inicial";
            }
            if (request.DataPrevistaFinal == null)
            {
                mensagem += "\r\n - Data Final";
            }
            if (request.AnoVeiculo == null)
            {
                mensagem += "\r\n - Ano/Modelo";
            }
            // The model year must have four digits: 203 becomes "203", length 3, and adds the
            // message, while 2015 passes. A null AnoVeiculo is reported by the check above and
            // skipped here.
            if (request.AnoVeiculo != null && request.AnoVeiculo.ToString().Length > 0 && request.AnoVeiculo.ToString().Length < 4)
            {
                mensagem += "\r\n - Ano/Modelo deve ser informado com 4 dígitos.";
            }
            if (!String.IsNullOrEmpty(mensagem))
            {
                mensagem = "Preencha os campos abaixo para realizar a pesquisa: " + mensagem;
                throw new BeltaroException(mensagem);
            }
            // A null result becomes 0, so the client exclusion list in the query below always has
            // a value in this slot.
            ILcAgendaClienteNaoIdentificado = _cacParametroModulo.ObterAgendaClienteNaoIdentificado(request.EmpresaRevenda);
            if (ILcAgendaClienteNaoIdentificado == null)
            {
                ILcAgendaClienteNaoIdentificado = 0;
            }
            // Both modules are built for the request's empresa and revenda. Marca, TipoMarca and
            // the two flags read from them drive the grupo de manutenção filter further down;
            // ClienteRevenda fills the client exclusion list.
            _moduloRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo(request.CodigoEmpresa, request.CodigoRevenda);
            _ofiCicloTabPerItensModulo = new MelveLin.Oficina.Modulo.OfiCicloTabPeriodicosItensModulo(request.CodigoEmpresa, request.CodigoRevenda);
            Marca = _moduloRevenda.Marca;
            TipoMarca = _moduloRevenda.TipoMarca;
            ApolloVW = _ofiCicloTabPerItensModulo.ApolloVW;
            MostrarParametrosVW = _ofiCicloTabPerItensModulo.MostrarParametrosVW;
            ClienteRevenda = _moduloRevenda.ObterRevendaCliente(request.CodigoEmpresa, request.CodigoRevenda);
            // Returns the empresa/revenda condition over the FICHA columns plus a parameter
            // object. That object is the only one passed to ObterLista below, so it must carry
            // every :name the SQL binds, including the two prevista dates.
            SqlEmpresaRevendaResult empresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "FICHA.EMPRESA", "FICHA.REVENDA", request);
            // Lists pending (STATUS 'P') periodic revisions whose prevista date falls in the
            // range, joined to the vehicle, its current owner, the revision type, the model and
            // the family, and skips vehicles with LISTA_NEGRA set. DataSugerida is today's date as
            // a literal and DataRealizacao is the latest realization for the chassis. Excluido
            // starts as 'N' so the later passes can mark rows. AnoVeiculo is written into the text
            // as the minimum model year.
            Sql = $@"SELECT 
                            PER.CHASSI                                      Chassi,
		                    PER.KILOMETRAGEM                                Kilometragem,
		                    PER.STATUS                                      Status,
                            PER.DTA_PREVISTA                                DataPrevista,
		                    PER.EMPRESA_CONTATO                             EmpresaContato,
                            PER.REVENDA_CONTATO                             RevendaContato,
                            PER.CONTATO                                     Contato,
                            {CNPUtils.DataPSql(DateTime.Now, BancoDados)}   DataSugerida,
                            CLI.CLIENTE                                     Cliente,
                            CLI.NOME                                        NomeCliente,
                            PER.TIPO_REVISAO                                TipoRevisaoServico,
                            FICHA.EMPRESA                                   EmpresaFicha,
                            FICHA.REVENDA                                   RevendaFicha,
                            ORS.DES_REVISAO_SERVICO                         DesRevisaoServico,
                            CLI.TIPOVIA_ENTREGA                             TipoViaEntrega,
                            CLI.DDD_TELEFONE                                ClienteDDDTel,
                            CLI.TELEFONE                                    ClienteTel,
                            CLI.DDD_CELULAR                                 ClienteDDDCel,
                            CLI.CELULAR                                     ClienteCel,
                            CLI.E_MAIL_TRABALHO                             ClienteEmailTrabalho,
                            CLI.E_MAIL_CASA                                 ClienteEmailCasa,
                            CLI.LOGRADOURO_ENTREGA                          ClienteLogradouroEntrega,
                            CLI.COMPLEMENTO_ENTREGA                         ClienteComplementoEntrega,
                            CLI.BAIRRO_ENTREGA                              ClienteBairroEntrega,
                            CLI.MUNICIPIO_ENTREGA                           ClienteMunicipioEntrega,
                            CLI.UF_ENTREGA                                  ClienteUfEntrega,
                            CLI.CEP_ENTREGA                                 ClienteCEPEntrega,
                            FAM.DES_FAMILIA                                 DesFamilia,
                            MO.DES_MODELO                                   DesModelo,
                            FICHA.ANO_FABRICACAO                            AnoFabricacao,
                            FICHA.ANO_MODELO                                AnoModelo,
                            FICHA.KM_ATUAL                                  KmAtual,
                            FICHA.KM_MEDIA                                  KmMedia,
                            FICHA.DTA_ATUALIZACAO_KM                        DataAtualizacaoKm,
                            FICHA.PLACA                                     Placa,
                            (SELECT MAX(DTA_REALIZACAO) 
                            FROM OFI_FICHA_PERIODICOS 
                            WHERE CHASSI = PER.CHASSI)                      DataRealizacao,
                            'N'                                             Excluido 
                                    FROM OFI_FICHA_PERIODICOS PER,
                                         OFI_FICHA_SEGUIMENTO FICHA,
                                        OFI_FICHA_PROPRIETARIO PROP,
                                        FAT_CLIENTE CLI,
                                        OFI_REVISAO_SERVICO ORS,
                                        VEI_MODELO MO,
                                        VEI_FAMILIA FAM
                                WHERE PER.CHASSI = FICHA.CHASSI
                                    and FICHA.CHASSI = PROP.CHASSI
                                    and PROP.PROPRIETARIO_ATUAL = 'S'
                                    and PROP.CLIENTE = CLI.CLIENTE
                                    and PER.TIPO_REVISAO = ORS.TIPO_REVISAO_SERVICO
                                    and FICHA.EMPRESA = MO.EMPRESA
                                    and FICHA.MODELO = MO.MODELO
                                    and MO.EMPRESA = FAM.EMPRESA
                                    and MO.FAMILIA = FAM.FAMILIA
                                    and coalesce(FICHA.LISTA_NEGRA,'N') = 'N'
                                    and PER.STATUS = 'P'
                                    and {empresaRevenda.Command}
                                    and FICHA.ANO_MODELO >= {request.AnoVeiculo}
                                    and PER.DTA_PREVISTA between :DataPrevistaInicial
                                    and :DataPrevistaFinal
                                    and CLI.CLIENTE not in ( {ClienteRevenda} , {ILcAgendaClienteNaoIdentificado} )";
            // Unless already-distributed vehicles are wanted, rows whose periodic already points
            // to a contact are dropped. EncaminharCicloKmOuRetencao sets PER.CONTATO when it
            // creates a lifecycle contact, so distributed rows leave later searches.
            if (!request.SelecionarVeiculosJaDistribuidos)
            {
                Sql += " and PER.CONTATO is null ";
            }
            // The time or mileage cycle narrows TIPO_PERIODICO only when exactly one of the two is
            // checked; both or neither keep every cycle type.
            if (request.CicloPorTempo && !request.CicloPorKm)
            {
                Sql += " and FICHA.TIPO_PERIODICO = 'T' ";
            }
            if (request.CicloPorKm && !request.CicloPorTempo)
            {
                Sql += " and FICHA.TIPO_PERIODICO = 'K' ";
            }
            // Each optional list filter goes through CNPUtils.AjustaInSelect with its column and
            // the request's selection string; an empty selection adds nothing.
            if (!String.IsNullOrEmpty(request.ModeloVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("FICHA.MODELO", request.ModeloVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.MarcaVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("FAM.MARCA", request.MarcaVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.FamiliaVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("MO.FAMILIA", request.FamiliaVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.TipoRevisaoVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("PER.TIPO_REVISAO", request.TipoRevisaoVeiculo, "in", 995, true) + " ";
            }
            // The acceptance and PCD flags only narrow the list when true; false adds no
            // condition, so it does not exclude those clients.
            if (request.ClienteAceitaSerContatado)
            {
                Sql += " and CLI.ACEITA_CONTATADO = 'S' ";
            }
            if (request.ClientePCD)
            {
                Sql += " and CLI.CADEIRANTE = 'S' ";
            }
            // Builds the FISJUR list. Only PessoaFisica gives 'F', only PessoaJuridica gives 'J',
            // and both give 'F', 'J'. With neither set no filter is added, so both kinds of client
            // come back.
            string Clientes = "";
            if (request.PessoaFisica)
            {
                Clientes = "'F'";
            }

            if (request.PessoaJuridica)
            {
                if (String.IsNullOrEmpty(Clientes))
                {
                    Clientes = "'J'";
                }
                else
                {
                    Clientes += ", 'J'";
                }
            }

            if (!String.IsNullOrEmpty(Clientes))
            {
                Sql += " and CLI.FISJUR in ( " + Clientes + " ) ";
            }
            // GrupoManutencao picks a FICHA.GRUPO_MANUTENCAO value. For the two brand codes tested
            // here with TipoMarca "C", 0, 1 and 2 map to groups 1, 2 and 3. When ApolloVW and
            // MostrarParametrosVW are both true, 1 keeps group 2 and 2 keeps group 1, while 0 adds
            // nothing. If both conditions hold, both clauses are appended. Any other value adds no
            // filter.
            if (request.GrupoManutencao != null)
            {
                if ((Marca == "MB" || Marca == "RENNOTIA") && TipoMarca == "C")
                {
                    switch (request.GrupoManutencao ?? default)
                    {
                        case 0:
                            Sql += " and FICHA.GRUPO_MANUTENCAO = 1";
                            break;
                        case 1:
                            Sql += " and FICHA.GRUPO_MANUTENCAO = 2";
                            break;
                        case 2:
                            Sql += " and FICHA.GRUPO_MANUTENCAO = 3";
                            break;
                    }
                }
                if (ApolloVW && MostrarParametrosVW)
                {
                    switch (request.GrupoManutencao ?? default)
                    {
                        case 1:
                            // coalesce treats a vehicle with no group recorded as group 2, so
                            // choice 1 also returns vehicles without a group.
                            Sql += " and coalesce(FICHA.GRUPO_MANUTENCAO, 2) = 2";
                            break;
                        case 2:
                            Sql += " and coalesce(FICHA.GRUPO_MANUTENCAO, 2) = 1";
                            break;
                    }
                }
            }

            // This order puts all periodics of one chassis together, lowest kilometrage first, and
            // the first-periodic pass below depends on that.
            Sql += " order by CLI.NOME, PER.CHASSI, PER.KILOMETRAGEM";

            List<DistribuicaoContatosResponse> listaDistribuicaoContatos =
                DbContext.ObterLista<DistribuicaoContatosResponse>(Sql, (object)empresaRevenda.Parameter);

            // Keeps only the first periodic per chassis. With rows for chassis A at 10000 and
            // 20000 km and then chassis B, the 20000 row of A matches the previous chassis and is
            // marked "S"; the 10000 row of A and the row of B stay.
            if (request.ConsiderarApenasPrimeiroPeriodico)
            {
                string oldChassi = "";

                foreach (var item in listaDistribuicaoContatos)
                {
                    if (item.Chassi.Equals(oldChassi))
                    {
                        item.Excluido = "S";
                    }
                    oldChassi = item.Chassi;
                }
            }
            // Runs one query per row: a chassis that already has an open 'R' contact in the
            // request's empresa and revenda is marked for removal. Rows marked by the previous
            // pass are checked as well.
            if (request.NaoSelecionarVeiculosContatoRevisaoAndamento)
            {
                foreach (DistribuicaoContatosResponse item in listaDistribuicaoContatos)
                {
                    if (ContatoAtivoAberto(request.CodigoEmpresa, request.CodigoRevenda, item.Chassi))
                    {
                        item.Excluido = "S";
                    }
                }
            }
            // Marked rows are removed only here, so both passes above see the full list.
            listaDistribuicaoContatos.RemoveAll(p => p.Excluido == "S");
            return listaDistribuicaoContatos;
        }

        /// <summary>
        /// EncaminharContatos
        /// </summary>
        /// <param name="request"></param>
        public void EncaminharContatos(EncaminharContatoRequest request)
        {
            // A Campanha of zero or less is cleared and then counts as no campaign: ValidaCampos
            // requires DescricaoSemCampanha in that case, and the description falls back to it.
            mensagem = "";
            if (request.TipoSelecao != TipoSelecao.ContatosPorVeiculoSelecionados && request.Campanha == null)
            {
                request.Campanha = null;
            }
            if (request.Campanha != null && request.Campanha <= 0)
            {
                request.Campanha = null;
            }
            // ValidaCampos returns the missing-field lines. A non-empty result aborts before any
            // vendor is loaded or any contact is written.
            mensagem = ValidaCampos(request);
            if (!String.IsNullOrEmpty(mensagem))
            {
                mensagem = "Para o encaminhamento dos contatos, é necessário informar: " + mensagem;
                throw new BeltaroException(mensagem);
            }
            // If TipoSelecao matches none of these three, spvOrigem keeps the value left by an
            // earlier call on this instance, or the default char on a new one.
            if (request.TipoSelecao == TipoSelecao.ContatosPorCicloDeVidaSelecionado)
            {
                spvOrigem = 'R';
            }
            if (request.TipoSelecao == TipoSelecao.ContatosPorKmSelecionado)
            {
                spvOrigem = 'K';
            }
            if (request.TipoSelecao == TipoSelecao.ContatosPorVeiculoSelecionados)
            {
                spvOrigem = 'N';
            }
            List<ObterUsuariosDestinoResponse> cdsVendedoresSelecionados;
            List<ObterUsuariosDestinoResponse> cdsTodosVendedores;
            // The vendors picked on screen form the rotation list. Each gets Enviados, the number
            // of contacts of this origin already assigned to them on DataPrimeiroContato, and Data
            // set to that day. EncaminharCicloKmOuRetencao moves Data forward when a vendor's
            // daily limit is reached.
            cdsVendedoresSelecionados = _fatVendedorModulo.ObterUsuariosDestino(request.CodigoEmpresa, request.CodigoRevenda, request.SelecionadosSelRegVendedor);

            // An empty rotation list stops here, so the routine that indexes it by position always
            // has at least one entry.
            if (cdsVendedoresSelecionados.Count() <= 0)
            {
                mensagem = "Nenhum vendedor para destino dos contatos foi encontrado. \r\n Operação não realizada!";
                throw new BeltaroException(mensagem);
            }
            foreach (var item in cdsVendedoresSelecionados)
            {
                item.Enviados = _cacContatoModulo.BuscaQtdContatos(item.Usuario, request.DataPrimeiroContato, request.CodigoEmpresa, request.CodigoRevenda, spvOrigem.ToString());
                item.Data = request.DataPrimeiroContato;
            }
            // Passing null loads every destination vendor of the empresa and revenda. This list is
            // searched when a contact should go to the client's last vendor or user, who may not
            // be among the selected ones, and it gets the same daily counts.
            cdsTodosVendedores = _fatVendedorModulo.ObterUsuariosDestino(request.CodigoEmpresa, request.CodigoRevenda, null);
            if (cdsTodosVendedores.Count() <= 0)
            {
                mensagem = "Nenhum vendedor para destino dos contatos foi encontrado. \r\n Operação não realizada!";
                throw new BeltaroException(mensagem);
            }
            foreach (var item in cdsTodosVendedores)
            {
                item.Enviados = _cacContatoModulo.BuscaQtdContatos(item.Usuario, request.DataPrimeiroContato, request.CodigoEmpresa, request.CodigoRevenda, spvOrigem.ToString());
                item.Data = request.DataPrimeiroContato;
            }
            // A campaign whose description is not empty names the contacts. Otherwise, and when
            // there is no campaign, DescricaoSemCampanha is used.
            if (request.Campanha != null)
            {
                string campanha = _cacCampanhaModulo.ObterDescricaoCampanha(request.CodigoEmpresa, (int)request.Campanha);
                if (!string.IsNullOrEmpty(campanha))
                {
                    spvDescricao = campanha;
                }
                else
                {
                    spvDescricao = request.DescricaoSemCampanha;
                }
            }
            else
            {
                spvDescricao = request.DescricaoSemCampanha;
            }
            // Hands both vendor lists, the description and the origin to the routine that writes
            // one contact for each entry of request.Contatos.
            EncaminharCicloKmOuRetencao(request, cdsVendedoresSelecionados, cdsTodosVendedores, spvDescricao, spvOrigem);
        }
        #endregion

        #region Outros métodos
        /// <summary>
        /// ValidaCampos
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string ValidaCampos(EncaminharContatoRequest request)
        {
            // Adds one line per missing field rather than stopping at the first, and returns an
            // empty string when all are present. The caller has already cleared a Campanha that is
            // not positive, so a zero campaign without a description fails the
            // campaign-or-description check. MesAnoAgendamento is required only for lifecycle
            // selections.
            string mensagem = "";
            if (request.Departamento == null)
            {
                mensagem += "\r\n - Departamento.";
            }
            if (request.FormaContato == null)
            {
                mensagem += "\r\n - Forma de Contato.";
            }
            if (request.TipoContato == null)
            {
                mensagem += "\r\n - Tipo de Contato.";
            }
            if (request.SubTipoContato == null)
            {
                mensagem += "\r\n - Sub-Tipo de Contato.";
            }
            if (request.OrigemTrafego == null)
            {
                mensagem += "\r\n - Origem de Tráfego.";
            }
            if (request.Campanha == null && string.IsNullOrEmpty(request.DescricaoSemCampanha))
            {
                mensagem += "\r\n - Descrição do contato ou campanha válida.";
            }
            if (string.IsNullOrEmpty(request.SelecionadosSelRegVendedor))
            {
                mensagem += "\r\n - Vendedores de destino.";
            }
            if (request.TipoSelecao == TipoSelecao.ContatosPorCicloDeVidaSelecionado)
            {
                if (request.MesAnoAgendamento == null)
                {
                    mensagem += "\r\n - Mês/ano previsto para o agendamento na oficina.";
                }
            }
            return mensagem;
        }
        /// <summary>
        /// EncaminharCicloKmOuRetencao
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cdsVendedoresSelecionados"></param>
        /// <param name="cdsTodosVendedores"></param>
        /// <param name="descricao"></param>
        /// <param name="origem"></param>
        private void EncaminharCicloKmOuRetencao(EncaminharContatoRequest request, List<ObterUsuariosDestinoResponse> cdsVendedoresSelecionados,
            List<ObterUsuariosDestinoResponse> cdsTodosVendedores, string descricao, char origem)
        {
            // Walks request.Contatos in order, choosing for each contact its company and revenda,
            // its vendor and its date, then writing it. empresa and revenda start as the request's
            // codes. nroPos indexes cdsVendedoresSelecionados for the rotation, and
            // vClienteAnterior and vUsuarioAnterior remember the previous contact's client and
            // chosen user.
            var empresa = request.CodigoEmpresa;
            var revenda = request.CodigoRevenda;
            DateTime? DtPrevContato = null;
            int vClienteAnterior = 0, vUsuarioVendedor = 0, vUsuarioAnterior = 0, nroPos = 0;
            foreach (DistribuicaoContatosResponse item in request.Contatos)
            {
                // With SetarEmpresaFichaPDI the contact goes to the company and revenda of the
                // latest realized periodic of the chassis (STATUS 'R', newest DTA_REALIZACAO), and
                // null columns are replaced by the request's codes. For vehicle selections the
                // vehicle's own FICHA company and revenda are set first and stand when no realized
                // periodic exists.
                if (request.OrigemEmpresaRevenda == OrigemEmpresaRevenda.SetarEmpresaFichaPDI)
                {
                    if (request.TipoSelecao == TipoSelecao.ContatosPorVeiculoSelecionados)
                    {
                        empresa = item.EmpresaFicha;
                        revenda = item.RevendaFicha;
                    }
                    // Two dialect forms of the same single-row query: one wraps the ordered select
                    // and keeps ROWNUM 1, the other uses TOP 1. Both bind :Chassi.
                    if (BancoDados == "ORACLE")
                    {
                        Sql = @$"
                                SELECT * FROM (
                                SELECT 
                                coalesce(EMPRESA_CONTATO, {request.CodigoEmpresa}) EmpresaContato,
                                coalesce(REVENDA_CONTATO, {request.CodigoRevenda}) RevendaContato
                                FROM OFI_FICHA_PERIODICOS
                                WHERE CHASSI = :Chassi
                                AND STATUS = 'R'
                                ORDER BY DTA_REALIZACAO DESC
                                ) WHERE ROWNUM = 1
                                ";
                    }
                    if (BancoDados == "SQLSERVER")
                    {
                        Sql = $@"
                                SELECT 
                                TOP 1 coalesce(EMPRESA_CONTATO, {request.CodigoEmpresa}) EmpresaContato,
                                coalesce(REVENDA_CONTATO, {request.CodigoRevenda}) RevendaContato
                                FROM OFI_FICHA_PERIODICOS
                                WHERE CHASSI = :Chassi
                                AND STATUS = 'R'
                                ORDER BY DTA_REALIZACAO DESC
                                ";
                    }
                    // A null result keeps the company and revenda already chosen for this contact.
                    EmpresaRevendaContatoResponse empresaRevendaContatoResponse = DbContext.Obter<EmpresaRevendaContatoResponse>(Sql, new { Chassi = item.Chassi });
                    if (empresaRevendaContatoResponse != null)
                    {
                        empresa = empresaRevendaContatoResponse.EmpresaContato;
                        revenda = empresaRevendaContatoResponse.RevendaContato;
                    }
                }
                if (vUsuarioAnterior == 0 && item.Cliente != vClienteAnterior && nroPos != 0)
                {
                    nroPos += 1;
                }
                vUsuarioVendedor = 0;
                // nroPos wraps to 0 once it reaches the number of selected vendors, so with three
                // vendors the positions run 0, 1, 2, 0 and on.
                if (nroPos >= cdsVendedoresSelecionados.Count)
                {
                    nroPos = 0;
                }
                // The rotation vendor and its date are the defaults; the preferred-user logic
                // below may replace them.
                int cdsVendedoresSelecionadosUsuario = cdsVendedoresSelecionados[nroPos].Usuario;
                DateTime? cdsVendedoresSelecionadosData = cdsVendedoresSelecionados[nroPos].Data;
                // With EncaminharContatoUltimoUsuario a preferred user is looked up. Under
                // ULTIMO_VENDEDOR_QUE_ATENDEU the code first looks for the active vendor linked to
                // the client in FAT_CLIENTE_VENDEDOR, ordered by vendor code. If none is found, or
                // under ULTIMO_USUARIO_ENCAMINHOU_CONTATO, it takes the user that the client's
                // most recent CAC_CONTATO was originally forwarded to.
                if (request.EncaminharContatoUltimoUsuario == true)
                {
                    if (request.PrioridadeEncaminhamento == PrioridadeEncaminhamento.ULTIMO_VENDEDOR_QUE_ATENDEU)
                    {
                        Sql = @$"
                                select 
                                FVE.VENDEDOR					VENDEDOR, 
                                FVE.USUARIO       				USUARIO, 
                                coalesce(FVE.ATIVO, 'S') 		ATIVO
                                from FAT_CLIENTE_VENDEDOR FCV
                                inner join FAT_VENDEDOR FVE
                                on (FVE.EMPRESA  = FCV.EMPRESA
                                and FVE.REVENDA  = FCV.REVENDA
                                and FVE.VENDEDOR = FCV.VENDEDOR)
                                where FCV.EMPRESA  = {request.CodigoEmpresa}
                                and FCV.REVENDA  = {request.CodigoRevenda}
                                and FCV.CLIENTE  = {item.Cliente}
                                and coalesce(FVE.ATIVO, 'S') = 'S'
                            ";
                        // The department list is reduced to numeric codes by ListaCodigosNumericos
                        // before it goes into the IN list. An empty result becomes null, so the
                        // clause matches no vendor and the lookup finds nothing.
                        if (request.ConsistirDeptoInformado == true && !string.IsNullOrEmpty(request.SelecionadosSelRegDepto))
                        {
                            Sql += " and FVE.DEPARTAMENTO in (" + ListaCodigosNumericos(request.SelecionadosSelRegDepto) + ")";
                        }
                        Sql += " ORDER BY FCV.VENDEDOR";
                        ConsultaClienteUsuarioResponse consultaClienteUsuarioResponse = DbContext.Obter<ConsultaClienteUsuarioResponse>(Sql);
                        if (consultaClienteUsuarioResponse is not null)
                        {
                            vUsuarioVendedor = consultaClienteUsuarioResponse.Usuario;
                        }
                    }
                    if (vUsuarioVendedor == 0 || request.PrioridadeEncaminhamento == PrioridadeEncaminhamento.ULTIMO_USUARIO_ENCAMINHOU_CONTATO)
                    {

                        Sql = @$"
                                Select 
                                FVE.VENDEDOR                        VENDEDOR, 
                                FVE.USUARIO                         USUARIO, 
                                coalesce(FVE.ATIVO,'S')             ATIVO
                                from CAC_CONTATO CCO, FAT_VENDEDOR FVE
                                where CCO.EMPRESA = {request.CodigoEmpresa}
                                and CCO.REVENDA = {request.CodigoRevenda}
                                and CCO.CLIENTE = {item.Cliente}
                                and FVE.EMPRESA = CCO.EMPRESA
                                and FVE.REVENDA = CCO.REVENDA
                                and FVE.USUARIO = CCO.USUARIO_ENCAMINHADO_ORIGINAL
                                ";
                        // Funcao limits the search to workshop ('O') or sales ('V') vendors; any
                        // other value leaves FUNCAO open.
                        if (request.Funcao == Funcao.OFICINA)
                        {
                            Sql += " and FVE.FUNCAO  = 'O'";
                        }
                        if (request.Funcao == Funcao.VENDAS)
                        {
                            Sql += " and FVE.FUNCAO  = 'V'";
                        }
                        if (request.ConsistirDeptoInformado.GetValueOrDefault(false) && !string.IsNullOrEmpty(request.SelecionadosSelRegDepto))
                        {
                            Sql += " and FVE.DEPARTAMENTO in (" + ListaCodigosNumericos(request.SelecionadosSelRegDepto) + ")";
                        }
                        // Newest contact first. Its user is taken only if that vendor row is
                        // active ('S'); otherwise vUsuarioVendedor stays 0.
                        Sql += " order by CCO.CONTATO desc";
                        ConsultaClienteUsuarioResponse consultaClienteUsuarioResponse = DbContext.Obter<ConsultaClienteUsuarioResponse>(Sql);
                        if (consultaClienteUsuarioResponse is not null && consultaClienteUsuarioResponse.Ativo == "S")
                        {
                            vUsuarioVendedor = consultaClienteUsuarioResponse.Usuario;
                        }
                    }
                }
                // The preferred user is looked up in the full vendor list to reach their daily
                // limit NroContatos, their sent count and their current date.
                ObterUsuariosDestinoResponse item1 = cdsTodosVendedores.Find(u => u.Usuario == vUsuarioVendedor);
                // A preferred user is used only when found in that list with a positive daily
                // limit. Otherwise vUsuarioVendedor is reset to 0 and the rotation defaults stay.
                if (vUsuarioVendedor > 0)
                {
                    if (item1 is not null && (item1 ?? new ObterUsuariosDestinoResponse()).NroContatos > 0)
                    {
                        // When the daily limit is reached, Data moves to the next working day from
                        // GerCalendario and the count is reloaded for that day, repeating while
                        // the count is above the limit. Example: limit 20, 20 sent today and 5 on
                        // the next working day, so the contact is dated that next day.
                        if (item1.Enviados >= item1.NroContatos)
                        {
                            do
                            {
                                DtPrevContato = _gerCalendario.BuscaProximoDiaUtil((DateTime)item1.Data, request.CodigoEmpresa, request.CodigoRevenda);
                                item1.Enviados = _cacContatoModulo.BuscaQtdContatos(item1.Usuario, DtPrevContato, request.CodigoEmpresa, request.CodigoRevenda, origem.ToString());
                                item1.Data = DtPrevContato;
                            } while (item1.Enviados > item1.NroContatos);
                        }
                        cdsVendedoresSelecionadosUsuario = vUsuarioVendedor;
                        cdsVendedoresSelecionadosData = (DateTime)item1.Data;
                    }
                    else
                    {
                        vUsuarioVendedor = 0;
                    }
                }
                else
                {
                    // Não encontrou a posição do vendedor ultimo encaminhado... sugerindo o proximo vendedor clicado
                    if ((item1 is not null) && (item1 ?? new ObterUsuariosDestinoResponse()).NroContatos > 0 && item.Cliente != vClienteAnterior
                        && (item1 ?? new ObterUsuariosDestinoResponse()).Enviados >= (item1 ?? new ObterUsuariosDestinoResponse()).NroContatos)
                    {
                        // Here vUsuarioVendedor is 0, so item1 is the entry of the full list whose
                        // Usuario is 0, if one exists; the same next-working-day loop advances its
                        // date.
                        do
                        {
                            DtPrevContato = _gerCalendario.BuscaProximoDiaUtil((DateTime)item1.Data, request.CodigoEmpresa, request.CodigoRevenda);
                            item1.Enviados = _cacContatoModulo.BuscaQtdContatos(item1.Usuario, DtPrevContato, request.CodigoEmpresa, request.CodigoRevenda, origem.ToString());
                            item1.Data = DtPrevContato;
                        } while (item1.Enviados > item1.NroContatos);
                        cdsVendedoresSelecionadosUsuario = vUsuarioVendedor;
                        cdsVendedoresSelecionadosData = (item1 ?? new ObterUsuariosDestinoResponse()).Data;
                    }
                    else
                    {
                        // Default path: the rotation vendor at nroPos and that vendor's current
                        // date.
                        cdsVendedoresSelecionadosUsuario = cdsVendedoresSelecionados[nroPos].Usuario;
                        cdsVendedoresSelecionadosData = cdsVendedoresSelecionados[nroPos].Data;
                    }
                }

                // A lifecycle contact carries the revision description after the base description
                // and is created with situation "A". The new contact id, with the chosen company
                // and revenda, is then written to the periodic rows of that chassis and revision
                // type. That link is what the PER.CONTATO is null filter in ConsultaCicloDeVida
                // tests.
                if (request.TipoSelecao == TipoSelecao.ContatosPorCicloDeVidaSelecionado)
                {
                    int idContato = _cacContatoModulo.IncluiContato(empresa, revenda, cdsVendedoresSelecionadosData,
                        cdsVendedoresSelecionadosUsuario, "A", origem, descricao + " - " + item.DesRevisaoServico, item, request);

                    Sql = $@"
                        update OFI_FICHA_PERIODICOS
                        set EMPRESA_CONTATO = {empresa},
                        REVENDA_CONTATO = {revenda},
                        CONTATO = {idContato}
                        where CHASSI = :Chassi
                        and TIPO_REVISAO = {item.TipoRevisaoServico}
                        ";

                    DbContext.Execute(Sql, new { Chassi = item.Chassi });
                }
                // Mileage and vehicle selections set TipoRevisaoServico to 0 on the item before
                // inserting and leave OFI_FICHA_PERIODICOS unchanged.
                if (request.TipoSelecao == TipoSelecao.ContatosPorKmSelecionado || request.TipoSelecao == TipoSelecao.ContatosPorVeiculoSelecionados)
                {
                    item.TipoRevisaoServico = 0;
                    _cacContatoModulo.IncluiContato(empresa, revenda, cdsVendedoresSelecionadosData,
                        cdsVendedoresSelecionadosUsuario, "A", origem, descricao, item, request);
                }
                // The counter goes up only for the recipient, in the list in use: the selected
                // list when the rotation was used, the full list otherwise.
                if (vUsuarioVendedor == 0)
                {
                    cdsVendedoresSelecionados[nroPos].Enviados++;
                }
                else
                {
                    item1.Enviados++;
                }
                // Remembered for the next contact, and the rotation moves one position; the wrap
                // check at the top of the loop keeps nroPos inside the list.
                vClienteAnterior = item.Cliente;
                vUsuarioAnterior = vUsuarioVendedor;
                nroPos++;
            }
        }

        /// <summary>
        /// Mantém apenas os códigos numéricos de uma lista separada por vírgulas
        /// </summary>
        /// <param name="valores"></param>
        /// <returns></returns>
        private static string ListaCodigosNumericos(string valores)
        {
            // Splits on commas, trims each piece and keeps only the pieces that parse as long,
            // written back as plain digits. Example: "3, x,12" gives "3,12". Null, empty or
            // all-invalid input gives the text null, so an IN (null) clause is still valid SQL and
            // matches no row.
            IEnumerable<string> codigos = (valores ?? "").Split(',')
                .Select(v => long.TryParse(v.Trim(), out long codigo) ? codigo.ToString() : null)
                .Where(v => v != null);
            string lista = String.Join(",", codigos);
            return String.IsNullOrEmpty(lista) ? "null" : lista;
        }

        /// <summary>
        /// ObterListaContatosAtualizacaoKM
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<DistribuicaoContatosResponse> ObterListaContatosAtualizacaoKM(GestaoAtualizacaoKmRequest request)
        {
            _moduloRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);

            // Dates are required unless ClientesQueNuncaInformaramKM is true. AnoModeloDoVeiculo
            // is optional but must have four digits when given, so 99 fails and 2018 passes.
            string vFiltro = "";

            if (String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                vFiltro += "\n -Empresa/Revenda ";
            }
            if (request.ClientesQueNuncaInformaramKM == false || request.ClientesQueNuncaInformaramKM == null)
            {
                if (request.DataUltimaAtualizacaoInicial == null || request.DataUltimaAtualizacaoFinal == null)
                {
                    vFiltro += "\n -Data Inicial/Final ";
                }
            }
            if (request.AnoModeloDoVeiculo != null)
            {
                if (request.AnoModeloDoVeiculo.ToString().Length < 4)
                {
                    vFiltro += "\n -Ano/Modelo deve ser informado com 4 dígitos. ";
                }
            }
            if (!String.IsNullOrEmpty(vFiltro))
            {
                vFiltro = "Preencha os campos abaixo para realizar a pesquisa: " + vFiltro;
                throw new BeltaroException(vFiltro);
            }
            // The parameter object returned with the empresa/revenda clause gains the two dates
            // below and is the only one passed to ObterLista. It must therefore also hold
            // AnoModeloDoVeiculo and ClienteRevenda for the :names appended later.
            SqlEmpresaRevendaResult empresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "FICHA.EMPRESA", "FICHA.REVENDA", request);
            ExpandoObject vExpandoEmpresaRevenda = empresaRevenda.Parameter;
            // Lists vehicles with their current owner, model and family, skipping those with
            // LISTA_NEGRA, plus the latest realized periodic date for each chassis. Unlike
            // ConsultaCicloDeVida, no periodic row is required.
            Sql = $@" select 
                FICHA.CHASSI                        Chassi,
                CLI.CLIENTE                         Cliente, 
                CLI.NOME                            NomeCliente, 
                FICHA.EMPRESA                       EmpresaFicha, 
                FICHA.REVENDA                       RevendaFicha, 
                CLI.TIPOVIA_ENTREGA                 TipoViaEntrega, 
                CLI.DDD_TELEFONE                    ClienteDDDTel, 
                CLI.TELEFONE                        ClienteTel, 
                CLI.DDD_CELULAR                     ClienteDDDCel, 
                CLI.CELULAR                         ClienteCel, 
                CLI.E_MAIL_TRABALHO                 ClienteEmailTrabalho,
                CLI.E_MAIL_CASA                     ClienteEmailCasa, 
                CLI.LOGRADOURO_ENTREGA              ClienteLogradouroEntrega, 
                CLI.COMPLEMENTO_ENTREGA             ClienteComplementoEntrega, 
                CLI.BAIRRO_ENTREGA                  ClienteBairroEntrega, 
                CLI.MUNICIPIO_ENTREGA               ClienteMunicipioEntrega, 
                CLI.UF_ENTREGA                      ClienteUfEntrega, 
                CLI.CEP_ENTREGA                     ClienteCEPEntrega, 
                FAM.DES_FAMILIA                     DesFamilia, 
                MODELO.DES_MODELO                   DesModelo,
                FICHA.ANO_FABRICACAO                AnoFabricacao, 
                FICHA.ANO_MODELO                    AnoModelo,
                FICHA.KM_ATUAL                      KmAtual,
                FICHA.KM_MEDIA                      KmMedia,
                FICHA.DTA_ATUALIZACAO_KM            DataAtualizacaoKm, 
                FICHA.PLACA                         Placa,
               (select max(DTA_REALIZACAO) 
                  from OFI_FICHA_PERIODICOS 
                 where CHASSI = FICHA.CHASSI)       DataRealizacao 
           from OFI_FICHA_SEGUIMENTO FICHA, 
                OFI_FICHA_PROPRIETARIO PROP, 
                FAT_CLIENTE CLI, 
                VEI_MODELO MODELO,
                VEI_FAMILIA FAM 
          where FICHA.CHASSI = PROP.CHASSI 
            and PROP.PROPRIETARIO_ATUAL = 'S'
            and PROP.CLIENTE = CLI.CLIENTE 
            and FICHA.EMPRESA = MODELO.EMPRESA 
            and FICHA.MODELO = MODELO.MODELO 
            and MODELO.EMPRESA = FAM.EMPRESA 
            and MODELO.FAMILIA = FAM.FAMILIA 
            and ((FICHA.LISTA_NEGRA is null) or (FICHA.LISTA_NEGRA = 'N'))
             and ({empresaRevenda.Command})";
            // Dates are added only when present and are adjusted by PrimeiraHora and UltimaHora
            // first. TryAdd leaves an existing member of the same name untouched.
            if (request.DataUltimaAtualizacaoInicial != null)
            {
                vExpandoEmpresaRevenda.TryAdd("DataUltimaAtualizacaoInicial", request.DataUltimaAtualizacaoInicial.Value.PrimeiraHora());
            }
            if (request.DataUltimaAtualizacaoFinal != null)
            {
                vExpandoEmpresaRevenda.TryAdd("DataUltimaAtualizacaoFinal", request.DataUltimaAtualizacaoFinal.Value.UltimaHora());
            }

            // There are three cases. Never-informed with a date missing keeps only vehicles that
            // have no update date. Never-informed with both dates keeps those plus updates inside
            // the range. In every other case only updates inside the range are kept, and
            // validation has ensured both dates are present.
            if (request.ClientesQueNuncaInformaramKM == true &&
                (request.DataUltimaAtualizacaoInicial == null || request.DataUltimaAtualizacaoFinal == null))
            {
                Sql += " and FICHA.DTA_ATUALIZACAO_KM is null ";
            }
            else
            if (request.ClientesQueNuncaInformaramKM == true
                && request.DataUltimaAtualizacaoInicial != null
                && request.DataUltimaAtualizacaoFinal != null)
            {
                Sql += " and (FICHA.DTA_ATUALIZACAO_KM is null or (FICHA.DTA_ATUALIZACAO_KM between :DataUltimaAtualizacaoInicial and \n                    :DataUltimaAtualizacaoFinal )) ";
            }
            else
            {
                Sql += " and FICHA.DTA_ATUALIZACAO_KM between :DataUltimaAtualizacaoInicial and :DataUltimaAtualizacaoFinal ";
            }
            if (request.AnoModeloDoVeiculo != null)
            {
                Sql += " and FICHA.ANO_MODELO >= :AnoModeloDoVeiculo ";
            }
            // Only an explicit false adds this filter, leaving out vehicles that have a mileage
            // contact (ORIGEM 'K') not in situation 'F'; null or true keep them.
            if (request.VeiculosComContatoDeKmPendente != null)
            {
                if (request.VeiculosComContatoDeKmPendente == false)
                {
                    Sql += " and FICHA.CHASSI not in ( select CAC.CHASSI from CAC_CONTATO CAC \n                           where CAC.CHASSI = FICHA.CHASSI\n                           and CAC.ORIGEM = 'K'\n                           and CAC.SITUACAO <> 'F') ";
                }
            }
            if (!String.IsNullOrEmpty(request.MarcaVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("FAM.MARCA", request.MarcaVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.FamiliaVeiculo))
            {
                Sql += " and " + CNPUtils.AjustaInSelect("MODELO.FAMILIA", request.FamiliaVeiculo, "in", 995, true) + " ";
            }
            if (request.ClienteAceitaSerContatado != null && request.ClienteAceitaSerContatado == true)
            {
                Sql += " and CLI.ACEITA_CONTATADO = 'S' ";
            }
            if (request.ClientePCD != null && request.ClientePCD == true)
            {
                Sql += " and CLI.CADEIRANTE = 'S' ";
            }
            // The pessoa física and jurídica flags build the FISJUR list; with neither set no
            // filter is added.
            List<string> vCliente = new List<string>();
            if (request.PessoaFisica != null && request.PessoaFisica == true)
            {
                vCliente.Add($"'F'");
            }
            if (request.PessoaJuridica != null && request.PessoaJuridica == true)
            {
                vCliente.Add($"'J'");
            }
            if (vCliente.Count > 0)
            {
                Sql += " and CLI.FISJUR in ( " + String.Join(",", vCliente) + " ) ";
            }
            // The revenda's own client is excluded through :ClienteRevenda. Rows come back ordered
            // by client name and chassis, with no filtering afterwards.
            Sql += " and CLI.CLIENTE <> :ClienteRevenda order by CLI.NOME, FICHA.CHASSI";
            return DbContext.ObterLista<DistribuicaoContatosResponse>(Sql, vExpandoEmpresaRevenda);
        }

        /// <summary>
        /// True when the chassis has at least one lifecycle contact (ORIGEM 'R') in the given
        /// empresa and revenda whose situation is not 'F'. It overwrites the shared Sql field.
        /// </summary>
        private bool ContatoAtivoAberto(int empresa, int revenda, string chassi)
        {
            Sql = $@"
                        select 
                             EMPRESA, 
                             REVENDA, 
                             CONTATO, 
                             CHASSI
                        from 
                            CAC_CONTATO
                        where
                             EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CHASSI = :chassi
                             and ORIGEM = 'R'
                             and SITUACAO <> 'F'";

            return DbContext.Obter<ContatoAtivoAbertoResponse>(Sql, new { empresa, revenda, chassi }) is not null;
        }
        /// <summary>
        /// SelRegistroListaFamiliaVeiculo
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroListaFamiliaVeiculo(SelRegistroFamiliaVeiculoRequest pFiltro)
        {
            // Builds and executes a selection list of vehicle families for one empresa: key column
            // Familia with a numeric key, '.' between fields and ',' between records, and the
            // caller's multiple-choice flag and current selection passed through.
            string Sql = $@" select 
                                FAMILIA, 
                                MARCA, 
                                DES_FAMILIA 
                            from 
                                VEI_FAMILIA
                            where 
                                EMPRESA = {pFiltro.Empresa}";

            SelRegistro Sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Familia",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = Sql,
                Colunas = new String[] { "Familia", "Marca", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// SelRegistroTipoRevisao
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroTipoRevisao(SelRegistroTipoRevisaoRequest pFiltro)
        {
            // Same selection setup as the family list, over every revision type ordered by code
            // with no empresa filter; the key column is Tipo Revisão.
            String Sql = $@" SELECT TIPO_REVISAO_SERVICO, DES_REVISAO_SERVICO
                                FROM OFI_REVISAO_SERVICO
                                ORDER BY TIPO_REVISAO_SERVICO";


            SelRegistro Sel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo Revisão",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = Sql,
                Colunas = new String[] { "Tipo Revisão", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// The revenda client and the unidentified-agenda client are loaded before validation, so
        /// these lookups also run for requests that then fail.
        /// </summary>
        public IList<DistribuicaoContatosResponse> ConsultaVeiculosAfastados(ConsultarVeiculosAfastadosRequest request)
        {
            _moduloRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);
            ClienteRevenda = _moduloRevenda.ObterRevendaCliente(request.Empresa, request.Revenda);
            ILcAgendaClienteNaoIdentificado = _cacParametroModulo.ObterAgendaClienteNaoIdentificado(request.EmpresaRevenda) ?? 0;
            string mensagem = "";
            string Sql_Aux = "";
            // MesesSolicitado and KmMedSolicitado stay 0 when not requested, and DentroNumeroMeses
            // and DentroKM treat 0 as no limit.
            int MesesSolicitado = 0, diferencaMeses = 0, KmMedSolicitado = 0, diferencaKm = 0;
            bool incluirCliente = false;
            DateTime ultimaPassagem = DateTime.Now;
            List<DistribuicaoContatosResponse> listaDistribuicaoContatos;
            if (String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                mensagem += "\r\n - Empresa/Revenda";
            }
            if ((request.PeriodoAfastamentoMeses == null) && (request.PeriodoAfastamentoKM == null))
            {
                mensagem += "\r\n - Nro.de Meses ou KM";
            }
            if (request.AnoVeiculo == null)
            {
                mensagem += "\r\n - Ano/Modelo";
            }
            else
            {
                if (request.AnoVeiculo.Value.ToString().Length < 4)
                {
                    mensagem += "\r\n - Ano/Modelo deve ser informado com 4 dígitos.";
                }
            }
            if (!String.IsNullOrEmpty(mensagem))
            {
                mensagem = "Preencha os campos abaixo para realizar a pesquisa: " + mensagem;
                throw new BeltaroException(mensagem);
            }
            // Candidates are vehicles not on LISTA_NEGRA whose current owner accepts contact and
            // is not one of the excluded clients. DataUltimaPassagem is the latest service order
            // date for the chassis in the ficha's empresa. PossuiCicloVida is 'S' when any
            // periodic row exists. The month and mileage limits are not in the SQL; they are
            // applied to the rows afterwards.
            Sql_Aux = $@"SELECT FICHA.CHASSI                                     as Chassi,
                            {CNPUtils.DataPSql(DateTime.Now, BancoDados)}    as DataSugerida,
                            CLI.CLIENTE                                      as Cliente,
                            CLI.NOME                                         as NomeCliente,
                            FICHA.EMPRESA                                    as EmpresaFicha,
                            FICHA.REVENDA                                    as RevendaFicha,
                            CLI.TIPOVIA_ENTREGA                              as TipoViaEntrega,
                            CLI.DDD_TELEFONE                                 as ClienteDDDTel,
                            CLI.TELEFONE                                     as ClienteTel,
                            CLI.DDD_CELULAR                                  as ClienteDDDCel,
                            CLI.CELULAR                                      as ClienteCel,
                            CLI.E_MAIL_TRABALHO                              as ClienteEmailTrabalho,
                            CLI.E_MAIL_CASA                                  as ClienteEmailCasa,
                            CLI.LOGRADOURO_ENTREGA                           as ClienteLogradouroEntrega,
                            CLI.COMPLEMENTO_ENTREGA                          as ClienteComplementoEntrega,
                            CLI.BAIRRO_ENTREGA                               as ClienteBairroEntrega,
                            CLI.MUNICIPIO_ENTREGA                            as ClienteMunicipioEntrega,
                            CLI.UF_ENTREGA                                   as ClienteUfEntrega,
                            CLI.CEP_ENTREGA                                  as ClienteCEPEntrega,
                            FAM.DES_FAMILIA                                  as DesFamilia,
                            MO.DES_MODELO                                    as DesModelo,
                            FICHA.ANO_FABRICACAO                             as AnoFabricacao,
                            FICHA.ANO_MODELO                                 as AnoModelo,
                            FICHA.KM_ATUAL                                   as KmAtual,
                            FICHA.KM_MEDIA                                   as KmMedia,
                            FICHA.DTA_ATUALIZACAO_KM                         as DataAtualizacaoKm,
                            FICHA.PLACA                                      as Placa,
                            FICHA.DTA_PRIMEIRA_VENDA                         as DataPrimeiraVenda,
                            (select max(OOS.DTA_EMISSAO)
                               from OFI_ATENDIMENTO OAT,
                                    OFI_ORDEM_SERVICO OOS
                              where OAT.EMPRESA = FICHA.EMPRESA
                                and OAT.CHASSI = FICHA.CHASSI
                                and OOS.EMPRESA = OAT.EMPRESA
                                and OOS.REVENDA = OAT.REVENDA
                                and OOS.CONTATO = OAT.CONTATO
                            )                                             as DataUltimaPassagem,       
                            case when (select count(PER.CHASSI)
                                         from OFI_FICHA_PERIODICOS PER
                                        where PER.CHASSI = FICHA.CHASSI) > 0 
                                 then 'S'
                                 else 'N'
                            end                                              as PossuiCicloVida,
                            'N'                                              as Excluido 
                       from OFI_FICHA_SEGUIMENTO FICHA,
                            OFI_FICHA_PROPRIETARIO PROP,
                            FAT_CLIENTE CLI,
                            VEI_MODELO MO,
                            VEI_FAMILIA FAM
                      where coalesce(FICHA.LISTA_NEGRA, 'N') = 'N'
                        and PROP.CHASSI = FICHA.CHASSI
                        and PROP.PROPRIETARIO_ATUAL = 'S'
                        and CLI.CLIENTE = PROP.CLIENTE
                        and CLI.CLIENTE not in ( {ClienteRevenda},{ILcAgendaClienteNaoIdentificado} )                        
                        and CLI.ACEITA_CONTATADO = 'S'
                        and MO.EMPRESA = FICHA.EMPRESA
                        and MO.MODELO = FICHA.MODELO
                        and FAM.EMPRESA = MO.EMPRESA
                        and FAM.FAMILIA = MO.FAMILIA ";

            // All parameters go into one object. It starts from the request, each
            // GetSqlInClauseEmpresaRevenda call receives it and returns the object to use next,
            // and the last one is passed to ObterLista.
            ExpandoObject vExpandoEmpresaRevenda = CNPUtils.GetExpandibleObject(request);

            // With SelecionarVeiculosPelaEmpresaRevendaUltimoServico, the empresa/revenda filter
            // applies to the contact company of the latest realized periodic of the chassis;
            // otherwise it applies to the vehicle's own FICHA company and revenda.
            if (request.SelecionarVeiculosPelaEmpresaRevendaUltimoServico == true)
            {
                SqlEmpresaRevendaResult sql2 = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "OFP.EMPRESA_CONTATO", "OFP.REVENDA_CONTATO", vExpandoEmpresaRevenda);
                Sql_Aux += $@" and exists(select OFP.CONTATO from OFI_FICHA_PERIODICOS OFP
                                       where OFP.CHASSI = FICHA.CHASSI
                                         and OFP.STATUS = 'R'
                                         and ( {sql2.Command} )
                                         and OFP.DTA_REALIZACAO = (select max(OFP2.DTA_REALIZACAO)
                                                                     from OFI_FICHA_PERIODICOS OFP2
                                                                    where OFP2.CHASSI = OFP.CHASSI
                                                                      and OFP2.STATUS = 'R'
                                                                  )
                                     ) ";
                vExpandoEmpresaRevenda = sql2.Parameter;
            }
            else
            {
                SqlEmpresaRevendaResult sql2 = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "FICHA.EMPRESA", "FICHA.REVENDA", vExpandoEmpresaRevenda);
                Sql_Aux += $@" and ( {sql2.Command}) ";
                vExpandoEmpresaRevenda = sql2.Parameter;
            }

            // :AnoVeiculo is bound from the parameter object; validation above has ensured it is
            // present with four digits.
            Sql_Aux += " and FICHA.ANO_MODELO >= :AnoVeiculo ";

            // As in ConsultaCicloDeVida, the cycle type is narrowed only when exactly one of the
            // two flags is true.
            if (request.TipoCicloPorTempo == true && request.TipoCicloPorKm != true)
            {
                Sql_Aux += " and FICHA.TIPO_PERIODICO = 'T' ";
            }
            if (request.TipoCicloPorKm == true && request.TipoCicloPorTempo != true)
            {
                Sql_Aux += " and FICHA.TIPO_PERIODICO = 'K' ";
            }
            if (!String.IsNullOrEmpty(request.ModeloVeiculo))
            {
                Sql_Aux += " and " + CNPUtils.AjustaInSelect("FICHA.MODELO", request.ModeloVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.MarcaVeiculo))
            {
                Sql_Aux += " and " + CNPUtils.AjustaInSelect("FAM.MARCA", request.MarcaVeiculo, "in", 995, true) + " ";
            }
            if (!String.IsNullOrEmpty(request.FamiliaVeiculo))
            {
                Sql_Aux += " and " + CNPUtils.AjustaInSelect("MO.FAMILIA", request.FamiliaVeiculo, "in", 995, true) + " ";
            }
            // The prevista range applies only when both dates are given. It keeps vehicles that
            // have a pending periodic inside that range.
            if (request.DataPrevistaInicial != null && request.DataPrevistaFinal != null)
            {
                Sql_Aux += " and exists (select PER.CHASSI\n                                         from OFI_FICHA_PERIODICOS PER\n                                        where PER.CHASSI = FICHA.CHASSI\n                                          and PER.STATUS = 'P'\n                                          and PER.DTA_PREVISTA between :DataPrevistaInicial\n                                                                   and :DataPrevistaFinal\n                                      ) ";
            }
            // Unless asked otherwise, clients who already have an 'N' origin contact in the
            // vehicle's empresa and revenda are left out, so vehicles picked by an earlier search
            // are not offered again.
            if (request.IncluirClientesVeiculosJaSelecionadosOutrasPesquisas != true)
            {
                Sql_Aux += " and not exists (select CCO.CONTATO\n                                             from CAC_CONTATO CCO\n                                            where CCO.EMPRESA = FICHA.EMPRESA\n                                              and CCO.REVENDA = FICHA.REVENDA\n                                              and CCO.CLIENTE = CLI.CLIENTE\n                                              and CCO.ORIGEM  = 'N'\n                                          ) ";
            }
            Sql_Aux += " order by CLI.NOME, FICHA.CHASSI ";

            listaDistribuicaoContatos = DbContext.ObterLista<DistribuicaoContatosResponse>(Sql_Aux, vExpandoEmpresaRevenda);

            if (request.PeriodoAfastamentoMeses != null)
            { MesesSolicitado = request.PeriodoAfastamentoMeses.Value; }
            if (request.PeriodoAfastamentoKM != null)
            { KmMedSolicitado = request.PeriodoAfastamentoKM.Value; }
            // Rows without a lifecycle are kept only with SelecionarVeiculosSemCicloVidaDefinido;
            // the others are marked Excluido "S".
            foreach (DistribuicaoContatosResponse item in listaDistribuicaoContatos)
            {
                incluirCliente = false;
                if (item.PossuiCicloVida == "S")
                {
                    incluirCliente = true;
                }
                else
                {
                    if (item.PossuiCicloVida == "N")
                    {
                        if (request.SelecionarVeiculosSemCicloVidaDefinido != null && request.SelecionarVeiculosSemCicloVidaDefinido == true)
                        {
                            incluirCliente = true;
                        }
                    }
                }
                if (incluirCliente == true)
                {
                    // The reference date is the last service order, or the first sale date when
                    // there is none. If both are null, it is the DateTime default.
                    if (item.DataUltimaPassagem == null)
                    {
                        ultimaPassagem = item.DataPrimeiraVenda ?? default;
                    }
                    else
                    {
                        ultimaPassagem = item.DataUltimaPassagem ?? default;
                    }
                    // Whole months from the reference date to today, ignoring days: a last visit
                    // in month 11 and today in month 2 of the next year give 12 + (2 - 11) = 3.
                    // diferencaKm estimates the distance since then as KmMedia times those months,
                    // so 1000 a month gives 3000.
                    diferencaMeses = (((DateTime.Now.Year - ultimaPassagem.Year) * 12) + (DateTime.Now.Month - ultimaPassagem.Month));
                    diferencaKm = (item.KmMedia * diferencaMeses);

                    //testar se a diferencaMeses e diferencaKm estão dentro do que foi solicitado
                    if (DentroNumeroMeses(MesesSolicitado, diferencaMeses) && DentroKM(KmMedSolicitado, diferencaKm))
                    {
                        // A vehicle within both limits has returned recently enough and is
                        // dropped, so only vehicles beyond a requested limit stay. Example with a
                        // 6-month limit and no km limit: 3 months is within and removed, 8 months
                        // is kept. With both limits set, going past either one keeps the row.
                        item.Excluido = "S";
                    }
                }
                else
                {
                    item.Excluido = "S";
                }
            }
            // Marked rows are removed only after the loop, so every row is evaluated first.
            listaDistribuicaoContatos.RemoveAll(item => item.Excluido == "S");
            return listaDistribuicaoContatos;
        }

        /// <summary>
        /// Compara o período desejado com o tempo do veículo sem ir na mo (afastado)
        /// </summary>
        /// <param name="NumeroMeses">Numero de meses desejado pelo usuario</param>
        /// <param name="NumeroMesesVeiculo">Numero de meses do veículo sem ir na MO</param>
        /// <returns></returns>
        private bool DentroNumeroMeses(int NumeroMeses, int NumeroMesesVeiculo)
        {
            // Returns false only when a positive limit is set and the vehicle's months exceed it.
            // A zero limit, or a count equal to the limit, returns true. Example: with limit 6, a
            // vehicle at 6 gives true and one at 7 gives false.
            bool retorno = true;
            if (NumeroMeses > 0 && NumeroMesesVeiculo > NumeroMeses)
            {
                retorno = false;
            }
            return retorno;
        }
        /// <summary>
        /// Compara o período desejado com o tempo do veículo sem ir na mo (afastado)
        /// </summary>
        /// <param name="KMAfastamento">Numero de km desejado pelo usuario</param>
        /// <param name="KMVeiculo">Km do veículo sem ir na mo</param>
        /// <returns></returns>
        private bool DentroKM(int KMAfastamento, int KMVeiculo)
        {
            // Same rule for kilometres: KMAfastamento 0 means no limit and returns true; with
            // 5000, a vehicle at 5000 gives true and one at 5001 gives false.
            bool retorno = true;
            if (KMAfastamento > 0 && KMVeiculo > KMAfastamento)
            {
                retorno = false;
            }
            return retorno;
        }

        /// <summary>
        /// Lists vehicles whose client already has an 'N' origin contact dated in the prevista
        /// range, under the same owner and exclusion rules as ConsultaVeiculosAfastados, with no
        /// filtering afterwards.
        /// </summary>
        public IList<DistribuicaoContatosResponse> ConsultaContatosExistentes(ConsultarContatosExistentesRequest request)
        {
            _moduloRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);
            ClienteRevenda = _moduloRevenda.ObterRevendaCliente(request.Empresa, request.Revenda);
            ILcAgendaClienteNaoIdentificado = _cacParametroModulo.ObterAgendaClienteNaoIdentificado(request.EmpresaRevenda) ?? 0;
            string mensagem = "";
            string Sql_aux = "";
            string vListaSituacoes = "";
            // Unlike the other searches, no model year is required here; only the two dates and
            // the empresa/revenda selection.
            if (request.DataPrevistaInicial == null)
            {
                mensagem += "\r\n - Data Inicial";
            }
            if (request.DataPrevistaFinal == null)
            {
                mensagem += "\r\n - Data Final";
            }
            if (String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                mensagem += "\r\n - Empresa/Revenda";
            }
            if (!String.IsNullOrEmpty(mensagem))
            {
                mensagem = "Preencha os campos abaixo para realizar a pesquisa: " + mensagem;
                throw new BeltaroException(mensagem);
            }
            ExpandoObject expandoVariable = CNPUtils.GetExpandibleObject(request);
            // Two empresa/revenda clauses are built from the same selection, one over the
            // vehicle's FICHA columns and one over the contact's CCO columns. They are chained
            // through one parameter object, so the second call keeps the values of the first.
            SqlEmpresaRevendaResult resultSql = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "FICHA.EMPRESA", "FICHA.REVENDA", expandoVariable);
            expandoVariable = resultSql.Parameter;
            SqlEmpresaRevendaResult resultSql1 = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "CCO.EMPRESA", "CCO.REVENDA", expandoVariable);
            expandoVariable = resultSql1.Parameter;
            // The exists subquery is left open at the end of this text. The situation and motive
            // filters appended next land inside it, and the closing parenthesis is added only
            // after them, so any new contact filter must go before that step.
            Sql_aux = $@"SELECT FICHA.CHASSI                                  as Chassi,
                            {CNPUtils.DataPSql(DateTime.Now, BancoDados)} as DataSugerida,
                            CLI.CLIENTE                                   as Cliente,
                            CLI.NOME                                      as NomeCliente,
                            FICHA.EMPRESA                                 as EmpresaFicha,
                            FICHA.REVENDA                                 as RevendaFicha,
                            CLI.TIPOVIA_ENTREGA                           as TipoViaEntrega,
                            CLI.DDD_TELEFONE                              as ClienteDDDTel,
                            CLI.TELEFONE                                  as ClienteTel,
                            CLI.DDD_CELULAR                               as ClienteDDDCel,
                            CLI.CELULAR                                   as ClienteCel,
                            CLI.E_MAIL_TRABALHO                           as ClienteEmailTrabalho,
                            CLI.E_MAIL_CASA                               as ClienteEmailCasa,
                            CLI.LOGRADOURO_ENTREGA                        as ClienteLogradouroEntrega,
                            CLI.COMPLEMENTO_ENTREGA                       as ClienteComplementoEntrega,
                            CLI.BAIRRO_ENTREGA                            as ClienteBairroEntrega,
                            CLI.MUNICIPIO_ENTREGA                         as ClienteMunicipioEntrega,
                            CLI.UF_ENTREGA                                as ClienteUfEntrega,
                            CLI.CEP_ENTREGA                               as ClienteCEPEntrega,
                            FAM.DES_FAMILIA                               as DesFamilia,
                            MO.DES_MODELO                                 as DesModelo,
                            FICHA.ANO_FABRICACAO                          as AnoFabricacao,
                            FICHA.ANO_MODELO                              as AnoModelo,
                            FICHA.KM_ATUAL                                as KmAtual,
                            FICHA.KM_MEDIA                                as KmMedia,
                            FICHA.DTA_ATUALIZACAO_KM                      as DataAtualizacaoKm,
                            FICHA.PLACA                                   as Placa,
                            FICHA.DTA_PRIMEIRA_VENDA                      as DataPrimeiraVenda,
                            (select max(OOS.DTA_EMISSAO)
                               from OFI_ATENDIMENTO OAT,
                                    OFI_ORDEM_SERVICO OOS
                              where OAT.EMPRESA = FICHA.EMPRESA
                                and OAT.CHASSI = FICHA.CHASSI
                                and OOS.EMPRESA = OAT.EMPRESA
                                and OOS.REVENDA = OAT.REVENDA
                                and OOS.CONTATO = OAT.CONTATO
                            ) as DataUltimaPassagem,
                            case when (select count(PER.CHASSI)
                                         from OFI_FICHA_PERIODICOS PER
                                        where PER.CHASSI = FICHA.CHASSI) > 0
                                 then 'S'
                                 else 'N'
                            end as PossuiCicloVida,
                            'N' as Excluido 
                       from OFI_FICHA_SEGUIMENTO FICHA,
                            OFI_FICHA_PROPRIETARIO PROP,
                            FAT_CLIENTE CLI,
                            VEI_MODELO MO,
                            VEI_FAMILIA FAM
                      where coalesce(FICHA.LISTA_NEGRA, 'N') = 'N'
                        and PROP.CHASSI = FICHA.CHASSI
                        and PROP.PROPRIETARIO_ATUAL = 'S'
                        and CLI.CLIENTE = PROP.CLIENTE
                        and CLI.CLIENTE not in ({ClienteRevenda},{ILcAgendaClienteNaoIdentificado})                        
                        and CLI.ACEITA_CONTATADO = 'S'
                        and MO.EMPRESA = FICHA.EMPRESA
                        and MO.MODELO = FICHA.MODELO
                        and FAM.EMPRESA = MO.EMPRESA
                        and FAM.FAMILIA = MO.FAMILIA
                        and ( {resultSql.Command} )
                        and exists (select CCO.CONTATO from CAC_CONTATO CCO
                                     where ({resultSql1.Command})
                                       and CCO.CLIENTE = CLI.CLIENTE
                                       and CCO.CHASSI  = FICHA.CHASSI
                                       and CCO.ORIGEM  = 'N'
                                       and CCO.DTA_CONTATO between :DataPrevistaInicial
                                                               and :DataPrevistaFinal ";
            // Builds the situation list: Abertos gives 'A', Fechados gives 'F', and both give
            // 'A','F' once the trailing comma is cut. With neither true, no filter is added. The
            // list is bound as :situacao.
            if (request.SituacaoAbertos != null || request.SituacaoFechados != null)
            {
                if (request.SituacaoAbertos == true)
                {
                    vListaSituacoes += "'A',";
                }
                if (request.SituacaoFechados == true)
                {
                    vListaSituacoes += "'F',";
                }
                if (vListaSituacoes.Length > 0)
                {
                    vListaSituacoes = vListaSituacoes.Substring(0, vListaSituacoes.Length - 1);
                    Sql_aux += " and CCO.SITUACAO in :situacao ";
                    expandoVariable.TryAdd("situacao", vListaSituacoes);
                }
            }
            // Keeps contacts that have a providência with one of the chosen motives.
            // :MotivosEvasao gets no value here, so it must come from the parameter object built
            // from the request.
            if (!String.IsNullOrEmpty(request.MotivosEvasao))
            {
                Sql_aux += " and exists (select CPR.PROVIDENCIA\n                                         from CAC_PROVIDENCIA CPR\n                                        where CPR.EMPRESA = CCO.EMPRESA\n                                          and CPR.REVENDA = CCO.REVENDA\n                                          and CPR.CONTATO = CCO.CONTATO\n                                         and CPR.MOTIVO IN :MotivosEvasao\n                                      ) ";
            }
            // Closes the exists subquery opened in the base text.
            Sql_aux += " ) ";
            IList<DistribuicaoContatosResponse> listaDistribuicaoContatos = DbContext.ObterLista<DistribuicaoContatosResponse>(Sql_aux, expandoVariable);
            return listaDistribuicaoContatos;
        }

        /// <summary>
        /// Tipo decides the extra columns, the FROM and the first WHERE conditions. ContatosGerados
        /// starts from 'N' origin contacts dated in the range and adds the contact's company and
        /// revenda; the other types start from the vehicle records. Every form keeps vehicles of
        /// the revenda's brand, bound as :MarcaRevenda, whose current owners are not among the
        /// excluded clients.
        /// </summary>
        public IList<DistribuicaoContatosResponse> ConsultaParqueCirculante(ConsultarParqueCirculanteRequest request)
        {
            _moduloRevenda = new MelveLin.Geral.Modulos.GerRevendaModulo(request.Empresa, request.Revenda);
            ClienteRevenda = _moduloRevenda.ObterRevendaCliente(request.Empresa, request.Revenda);
            ILcAgendaClienteNaoIdentificado = _cacParametroModulo.ObterAgendaClienteNaoIdentificado(request.EmpresaRevenda) ?? 0;
            string mensagem = "";
            string Sql_aux = "";
            string marca = _moduloRevenda.Marca;
            var TipoMarca = _moduloRevenda.TipoMarca;
            if (String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                mensagem += "\r\n - Empresa/Revenda";
            }
            if (request.DataPrevistaInicial == null)
            {
                mensagem += "\r\n - Data Inicial";
            }
            if (request.DataPrevistaFinal == null)
            {
                mensagem += "\r\n - Data Final";
            }
            if (request.Tipo == null)
            {
                mensagem += "\r\n - Tipo";
            }
            if (request.OrigemCliente == null)
            {
                mensagem += "\r\n - Origem do Cliente";
            }
            if (!String.IsNullOrEmpty(mensagem))
            {
                mensagem = "Preencha os campos abaixo para realizar a pesquisa: " + mensagem;
                throw new BeltaroException(mensagem);
            }

            Sql_aux = "SELECT FICHA.CHASSI                                  as Chassi,\n                            " + CNPUtils.DataPSql(DateTime.Now, BancoDados) + @" as DataSugerida,
                            CLI.CLIENTE                                   as Cliente,
                            CLI.NOME                                      as NomeCliente,
                            FICHA.EMPRESA                                 as EmpresaFicha,
                            FICHA.REVENDA                                 as RevendaFicha,
                            CLI.TIPOVIA_ENTREGA                           as TipoViaEntrega,
                            CLI.DDD_TELEFONE                              as ClienteDDDTel,
                            CLI.TELEFONE                                  as ClienteTel,
                            CLI.DDD_CELULAR                               as ClienteDDDCel,
                            CLI.CELULAR                                   as ClienteCel,
                            CLI.E_MAIL_TRABALHO                           as ClienteEmailTrabalho,
                            CLI.E_MAIL_CASA                               as ClienteEmailCasa,
                            CLI.LOGRADOURO_ENTREGA                        as ClienteLogradouroEntrega,
                            CLI.COMPLEMENTO_ENTREGA                       as ClienteComplementoEntrega,
                            CLI.BAIRRO_ENTREGA                            as ClienteBairroEntrega,
                            CLI.MUNICIPIO_ENTREGA                         as ClienteMunicipioEntrega,
                            CLI.UF_ENTREGA                                as ClienteUfEntrega,
                            CLI.CEP_ENTREGA                               as ClienteCEPEntrega,
                            FAM.DES_FAMILIA                               as DesFamilia,
                            MO.DES_MODELO                                 as DesModelo,
                            FICHA.ANO_FABRICACAO                          as AnoFabricacao,
                            FICHA.ANO_MODELO                              as AnoModelo,
                            FICHA.KM_ATUAL                                as KmAtual,
                            FICHA.KM_MEDIA                                as KmMedia,
                            FICHA.DTA_ATUALIZACAO_KM                      as DataAtualizacaoKm,
                            FICHA.PLACA                                   as Placa,
                            FICHA.DTA_PRIMEIRA_VENDA                      as DataPrimeiraVenda, ";
            // Tipo and OrigemCliente are known to be non-null after the validation above, so
            // .Value does not throw.
            if (request.Tipo.Value == ConsultarParqueCirculanteRequest.EnumTipo.ContatosGerados)
            {
                Sql_aux += " CCO.EMPRESA as EmpresaContato,\n                          CCO.REVENDA as RevendaContato, ";
            }
            Sql_aux += @" (select max(OOS.DTA_EMISSAO)
                               from OFI_ATENDIMENTO OAT,
                                    OFI_ORDEM_SERVICO OOS
                              where OAT.EMPRESA = FICHA.EMPRESA
                                and OAT.CHASSI = FICHA.CHASSI
                                and OOS.EMPRESA = OAT.EMPRESA
                                and OOS.REVENDA = OAT.REVENDA
                                and OOS.CONTATO = OAT.CONTATO
                            ) as DataUltimaPassagem,
                            case when (select count(PER.CHASSI)
                                         from OFI_FICHA_PERIODICOS PER
                                        where PER.CHASSI = FICHA.CHASSI) > 0
                                 then 'S'
                                 else 'N'
                            end as PossuiCicloVida,
                            'N' as Excluido ";
            // The FROM list must match the columns chosen above: CCO is joined only for
            // ContatosGerados, which is the only case that selects CCO columns.
            if (request.Tipo.Value == ConsultarParqueCirculanteRequest.EnumTipo.ContatosGerados)
            {
                Sql_aux += " from CAC_CONTATO CCO,\n                               OFI_FICHA_SEGUIMENTO FICHA, ";
            }
            else
            {
                Sql_aux += " from OFI_FICHA_SEGUIMENTO FICHA, ";
            }
            Sql_aux += " OFI_FICHA_PROPRIETARIO PROP,\n                      FAT_CLIENTE CLI,\n                      VEI_MODELO MO,\n                      VEI_FAMILIA FAM ";
            if (request.Tipo.Value == ConsultarParqueCirculanteRequest.EnumTipo.ContatosGerados)
            {
                Sql_aux += " where CCO.EMPRESA = :Empresa\n                             and CCO.REVENDA in (:EmpresaRevenda)\n                             and CCO.ORIGEM = 'N'\n                             and CCO.DTA_CONTATO between :DataPrevistaInicial\n                                                     and :DataPrevistaFinal\n                             and FICHA.CHASSI = CCO.CHASSI ";
            }
            else
            {
                Sql_aux += " where FICHA.EMPRESA = :Empresa\n                             and FICHA.REVENDA in (:EmpresaRevenda) ";
            }
            Sql_aux += $@"  and coalesce(FICHA.LISTA_NEGRA, 'N') = 'N'
                        and PROP.CHASSI = FICHA.CHASSI
                        and PROP.PROPRIETARIO_ATUAL = 'S'
                        and CLI.CLIENTE = PROP.CLIENTE
                        and CLI.CLIENTE not in ({ClienteRevenda},{ILcAgendaClienteNaoIdentificado})
                        and MO.EMPRESA = FICHA.EMPRESA
                        and MO.MODELO = FICHA.MODELO
                        and FAM.EMPRESA = MO.EMPRESA
                        and FAM.FAMILIA = MO.FAMILIA
                        and FAM.MARCA = :MarcaRevenda ";
            // Atrasados keeps vehicles with a pending periodic due more than a day before
            // DataPrevistaInicial, and EmDia keeps those with none. The cut-off is written as a
            // date literal for the current database. With DataPrevistaInicial on day 10 of a
            // month, a row due on day 8 counts and one due on day 9 does not.
            if (request.Tipo.Value == ConsultarParqueCirculanteRequest.EnumTipo.Atrasados)
            {
                Sql_aux += " and exists (select OFP.CHASSI\n                                from OFI_FICHA_PERIODICOS OFP\n                               where OFP.CHASSI = FICHA.CHASSI\n                                 and OFP.STATUS = 'P'\n                                 and OFP.DTA_PREVISTA < " + CNPUtils.DataPSql(((DateTime)request.DataPrevistaInicial).AddDays(-1), BancoDados) + "\n                              ) ";
            }
            if (request.Tipo.Value == ConsultarParqueCirculanteRequest.EnumTipo.EmDia)
            {
                Sql_aux += " and not exists (select OFP.CHASSI\n                                from OFI_FICHA_PERIODICOS OFP\n                               where OFP.CHASSI = FICHA.CHASSI\n                                 and OFP.STATUS = 'P'\n                                 and OFP.DTA_PREVISTA < " + CNPUtils.DataPSql(((DateTime)request.DataPrevistaInicial).AddDays(-1), BancoDados) + "\n                              ) ";
            }
            // OrigemCliente Revenda keeps vehicles that have any ownership record, current or
            // past, whose client is linked to a GER_REVENDA row; any other origin keeps the
            // vehicles without one.
            if (request.OrigemCliente.Value == ConsultarParqueCirculanteRequest.EnumOrigemCliente.Revenda)
            {
                Sql_aux += " and ";
            }
            else
            {
                Sql_aux += " and not ";
            }
            Sql_aux += " exists (select OFP2.CHASSI\n                                         from OFI_FICHA_PROPRIETARIO OFP2,\n                                              GER_REVENDA GRE\n                                        where OFP2.CHASSI = ficha.CHASSI\n                                          and GRE.CLIENTE = OFP2.CLIENTE) ";
            // Parameters come from the request, plus MarcaRevenda from the revenda module.
            ExpandoObject vParametros = CNPUtils.GetExpandibleObject(request);
            vParametros.TryAdd("MarcaRevenda", marca);
            IList<DistribuicaoContatosResponse> listaDistribuicaoContatos = DbContext.ObterLista<DistribuicaoContatosResponse>(Sql_aux, vParametros);
            return listaDistribuicaoContatos;
        }
        #endregion
        /// <summary>
        /// InicializaTelaDistribuicaoContatos
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public InicializaTelaDistribuicaoContatosModel InicializaTelaDistribuicaoContatos(int empresa, int revenda)
        {
            // Labels depend on the brand type: "Q" and "T" use hour and series-number wording, and
            // every other type uses kilometre and chassis wording.
            InicializaTelaDistribuicaoContatosModel vDistribuicaoContatosResponse = new();
            GerRevendaModulo _gerRevendaModulo = new();
            GerRevendaDadosMarcaModel vDadosMarca = _gerRevendaModulo.ObterDadosMarca(empresa, revenda);

            if (vDadosMarca.TipoMarca == "Q" || vDadosMarca.TipoMarca == "T")
            {
                vDistribuicaoContatosResponse.CheckboxPorKmTitulo = "Por H.";
                vDistribuicaoContatosResponse.CheckboxKmPendenteTitulo = "Selecionar inclusive máquinas com contato de H. pendente";
                vDistribuicaoContatosResponse.AbaAtualizaKmTitulo = "Atualização de H.";
                vDistribuicaoContatosResponse.GridContatosChassiTitulo = "Nro. Série";
                vDistribuicaoContatosResponse.CheckboxContatosTitulo = "Selecionar inclusive máquinas já distribuídas no período informado";
                vDistribuicaoContatosResponse.PainelVeiculoTitulo = "Máquina";
                vDistribuicaoContatosResponse.CheckboxClientesNuncaTitulo = "Incluir clientes que nunca informaram H.";
            }
            else
            {
                vDistribuicaoContatosResponse.CheckboxPorKmTitulo = "Por KM";
                vDistribuicaoContatosResponse.CheckboxKmPendenteTitulo = "Selecionar inclusive veículos com contato de KM pendente";
                vDistribuicaoContatosResponse.AbaAtualizaKmTitulo = "Atualização de KM";
                vDistribuicaoContatosResponse.GridContatosChassiTitulo = "Chassi";
                vDistribuicaoContatosResponse.CheckboxContatosTitulo = "Selecionar inclusive veículos já distribuídos no período informado";
                vDistribuicaoContatosResponse.PainelVeiculoTitulo = "Veículo";
                vDistribuicaoContatosResponse.CheckboxClientesNuncaTitulo = "Incluir clientes que nunca informaram KM";
            }
            // The panel is shown for the brands whose grupo de manutenção filter is handled in
            // ConsultaCicloDeVida: MB or RENNOTIA with brand type C, and VW.
            if ((vDadosMarca.Marca.VerificaMarca("MB|RENNOTIA") && vDadosMarca.TipoMarca == "C") || vDadosMarca.Marca.VerificaMarca("VW"))
            {
                vDistribuicaoContatosResponse.PainelGrupoManutencaoVisivel = true;
            }
            else
            {
                vDistribuicaoContatosResponse.PainelGrupoManutencaoVisivel = false;
            }
            // Labels for positions 0, 1 and 2 of the condition-of-use choice, the same values
            // ConsultaCicloDeVida switches on for GrupoManutencao. The brand checked here gets one
            // set of labels and every other brand gets the other.
            if (vDadosMarca.Marca.VerificaMarca("VW"))
            {
                vDistribuicaoContatosResponse.IndexZeroCondicaoUso = "Todos";
                vDistribuicaoContatosResponse.IndexUmCondicaoUso = "Normal";
                vDistribuicaoContatosResponse.IndexDoisCondicaoUso = "Adversa";
                vDistribuicaoContatosResponse.TituloCondicaoUso = "Condição de uso";
            }
            else
            {
                vDistribuicaoContatosResponse.IndexZeroCondicaoUso = "Severo";
                vDistribuicaoContatosResponse.IndexUmCondicaoUso = "Misto";
                vDistribuicaoContatosResponse.IndexDoisCondicaoUso = "Rodoviário";
                vDistribuicaoContatosResponse.TituloCondicaoUso = "Grupo Manutenção";
            }
            return vDistribuicaoContatosResponse;
        }
    }
}
