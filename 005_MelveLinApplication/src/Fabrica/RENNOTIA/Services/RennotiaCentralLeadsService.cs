/*
 * Handles the RENNOTIA lead desk: it searches leads, changes a lead's status and sends the
 * resulting opportunity, enrols a lead's customer into a seller portfolio, builds the seller list
 * for FAA and checks lead parameters. Most public methods pass straight through to the leads
 * module. Every status change made through AlteraSituacaoLeadRennotia ends in
 * EnvioOportunidadesPeloContato, so it throws when the send parameters are missing or the send
 * returns nothing. Portfolio enrolment runs its private helpers in a fixed order, and the contact
 * number returned by InsereContato links the service record and the follow-up to that contact.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using MelveLin.CacCarteiraVendedor.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using RennotiaParametroEnvioOportunidadesModel = MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaParametroEnvioOportunidadesModel;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

/// <summary>
/// Application service for the RENNOTIA leads desk. It wraps the leads, seller-portfolio and RENNOTIA
/// parameter modules, which all share this service's DbContext.
/// </summary>
public class RennotiaCentralLeadsService : BaseModulo
{
    private readonly RennotiaLeadsEntradaModulo leadsEntradaModulo;
    private readonly CacCarteiraVendedorModulo cacCarteiraVendedorModulo;
    private readonly RENNOTIAParametroModulo rennotiaParametroModulo;

    public RennotiaCentralLeadsService()
    {
        leadsEntradaModulo          = new RennotiaLeadsEntradaModulo(DbContext);
        cacCarteiraVendedorModulo   = new CacCarteiraVendedorModulo(DbContext);
        rennotiaParametroModulo          = new RENNOTIAParametroModulo(DbContext);
    }

    /// <summary>
    /// Returns the leads module's filtered search unchanged; no extra filtering or paging happens
    /// here.
    /// </summary>
    public List<RennotiaLeadsEntradaModel> PesquisaFiltroLeads(FiltroPesquisaLeadsRennotia filtro)
    {
        return leadsEntradaModulo.FiltroPesquisaRennotiaLeadsEntrada(filtro);
    }

    /// <summary>
    /// The last-contact date is updated first, then the status, then the opportunity is sent. The
    /// result is the send's success text, and a send failure throws only after both updates have
    /// already run.
    /// </summary>
    public string AlteraSituacaoLeadRennotia(AtualizaStatusLeadRennotiaRequest request)
    {
        leadsEntradaModulo.AlteraUltimoContatoLead(request.IdLeadRennotia);
        leadsEntradaModulo.AlteraSituacaoRennotiaLead(request);
        return EnvioOportunidadesPeloContato(request);
    }

    /// <summary>
    /// Adds a lead's customer to a seller's portfolio in a fixed order. Duplicates are checked,
    /// the customer is inserted, the portfolio row is created, then the contact, the service record
    /// and the follow-up are added, and finally the lead status is changed and the opportunity
    /// sent. Nothing here wraps these steps in one transaction, so a failure partway leaves the
    /// earlier rows in place.
    /// </summary>
    public string InsereClienteCarteiraPecasLeadRennotia(InsereClientePecasLeadRennotiaRequest request)
    {
        // The parameters are read once by company and dealer. They supply the department, contact
        // type, subtype, channel and traffic origin for InsereContato and the contact channel for
        // InsereNovaProvidencia.
        var paramentros = rennotiaParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda
        });

        // The duplicate check runs before InsereCliente, so a customer already in a portfolio is
        // refused with a 412 before anything is written.
        VerificaExisteClientCacCarteira(request.CodigoCliente);
        InsereCliente(request);
        InsereClienteNaCarteira(request);
        // The contact number returned here is the key that the service record and the follow-up
        // below are written against.
        var contato = InsereContato(request,paramentros);
        GeraAtendimentoCliente(request, contato);
        InsereNovaProvidencia(request, contato,paramentros); // Icluir um nova reponsabilidade nova no atendimento
        // This call also sends the opportunity. Its success text is discarded and the fixed
        // portfolio message is returned instead. An exception from the send still reaches the
        // caller after the portfolio rows have been written.
        AlteraSituacaoLeadRennotia(request.AtualizaStatusLeadRennotia); 
        return "Lead cadastrado na carteira VEP com sucesso!";
    }

    /// <summary>
    /// Returns the seller code the leads module finds for the customer within that company and
    /// dealer, or null when it finds none.
    /// </summary>
    public int? RetornaVendedorCliente(int empresa, int revenda, int codigoCliente)
    {
        return leadsEntradaModulo.ObterCodigoClienteVendedor(empresa, revenda, codigoCliente);
    }

    private void InsereCliente(InsereClientePecasLeadRennotiaRequest request)
    {
        leadsEntradaModulo.InsereClienteCarteiraVepLeadRennotia(request);
    }

    private void InsereClienteNaCarteira(InsereClientePecasLeadRennotiaRequest request)
    {
        var codigoVendedor = leadsEntradaModulo.ObterCodigoClienteVendedor(request.Empresa, request.Revenda, request.CodigoCliente);

        // A missing seller code stops enrolment with a 412 before any portfolio row is written.
        // Otherwise the row ties the customer to that seller and is stamped with the current local
        // time.
        if (!codigoVendedor.HasValue) throw new BeltaroException("Cliente sem vendedor vinculado ou pertence a outra empresa/revenda", null, 412);
        
        var carteiraVendedor = new CacCarteiraVendedorModel{
            Empresa         = request.Empresa,
            Revenda         = request.Revenda,
            Vendedor        = codigoVendedor.Value,
            Cliente         = request.CodigoCliente,
            DtaAtualizacao  = DateTime.Now
        };
        cacCarteiraVendedorModulo.CriaRegistroCacCarteiraVendedor(carteiraVendedor);
    }

    /// <summary>
    /// Opens an active contact for the requesting user, who is also the user it is forwarded to.
    /// The parameter fields are nullable, and the ! operator only silences the compiler. A missing
    /// department or channel throws InvalidOperationException on the int cast, and a missing type,
    /// subtype or traffic origin throws on .Value.
    /// </summary>
    private int InsereContato(InsereClientePecasLeadRennotiaRequest request, RennotiaParametroModel parametrosRennotia)
    {
        FuncoesGeraisVeiculoModulo funcoesGerais = new();
        return funcoesGerais.NovoContatoTran(
            Empresa             : request.Empresa,
            Revenda             : request.Revenda,
            Situacao            : "A",
            DesContato          : "LEAD RENNOTIA",
            AtivoPassivo        : "A",
            Origem              : "P",
            Departamento        : (int)parametrosRennotia.DepartamentoLead!,
            Tipo                : parametrosRennotia.TipoContatoLead!.Value,
            SubTipo             : parametrosRennotia.SubTipoContatoLead!.Value,
            Usuario             : request.Usuario,
            Encaminhado         : request.Usuario,
            Cliente             : request.CodigoCliente,
            Forma               : (int)parametrosRennotia.FormaContatoLead!,
            OrigemTrafego       : parametrosRennotia.OrigemTrafegoLead!.Value,
            TipoAtendimento     : "",
            TipoTrafego         : ""
        );
    }

    private void GeraAtendimentoCliente(InsereClientePecasLeadRennotiaRequest request, int contato)
    {
        // Only company, dealer, user and contact vary here. Origin 'P', situation 0 and request
        // reason 1 are fixed for every lead service record.
        var OfiAtendimentoLeadRennotiaPecas = new InsereOfiAtendimentoLeadRennotiaPecasRequest
        {
            Empresa                 = request.Empresa,
            Revenda                 = request.Revenda,
            Usuario                 = request.Usuario,
            Contato                 = contato,
            Origem                  = 'P',
            Situacao                = 0,
            BrirazoSolicitacao      = 1
        };
        leadsEntradaModulo.InsereOfiAtendimentoLeadRennotiaPecas(OfiAtendimentoLeadRennotiaPecas);
    }

    private void InsereNovaProvidencia(InsereClientePecasLeadRennotiaRequest request, int contato, RennotiaParametroModel parametrosRennotia)
    {
        // Follow-up number 1 is dated now and forwarded to the requesting user. It uses the
        // contact channel from the parameters, so a missing FormaContatoLead throws on .Value
        // before anything is inserted.
        var cacProvidenciaLeadRennotiaPecasRequest = new InsereCacProvidenciaLeadRennotiaPecasRequest
        {
            Empresa                     = request.Empresa,
            Revenda                     = request.Revenda,
            Usuario                     = request.Usuario,
            Contato                     = contato,
            Providencia                 = 1,
            FormaContato                = parametrosRennotia.FormaContatoLead!.Value,
            TipoProvidencia             = 'C',
            SubTipoProvidencia          = 'N',
            DataProvidencia             = DateTime.Now,
            DescricaoProvidencia        = "Iniciado Atendimento Lead",
            AtivoPassivo                = 'A',
            UsuarioEncaminhado          = request.Usuario
        };
        leadsEntradaModulo.InsereCacAtendimentoLeadRennotiaPecas(cacProvidenciaLeadRennotiaPecasRequest);
    }

    private void VerificaExisteClientCacCarteira(int codCliente)
    {
        // Only the customer code is passed, so the count is not narrowed by company or dealer
        // here. Any count above zero is refused with a 412.
        var contClienteCarteira = leadsEntradaModulo.ObtemCodigoClienteCacCarteira(codCliente);
        if(contClienteCarteira > 0) 
            throw new BeltaroException("Cliente já cadastrado na carteira do vendedor!", "", default, 412);
    }

    public SelRegistro SelecionaEmpresaRevenda(string selecionados)
    {
        return leadsEntradaModulo.SelecionaEmpresaRevenda(selecionados);
    }

    public SelRegistro SelecionaVendedorFaa(SelRegistroVendedoresFaaRequest request, int VendedoresIndex = 0)
    {
        // By default the window covers today, from 00:00:00 to 23:59:59. The list option comes
        // from VendedoresIndex, which defaults to 0.
        var filtros = new FiltroCacConsultaVendedores
        {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            DtaInicio = DateTime.Now.Date,
            ConsideraTelefoneContatos = false,
            OpcaoFiltro = VendedoresIndex, 
            DtaFim = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
        };
        var parametros = new CacContatoFAAModulo().GetParametrosListaVendedores(request.Empresa,request.Revenda);

        // When FAA parameters exist, phone contacts are counted only if their flag is 'S'. The
        // start date moves to the base date only when UtilizaDtaBaseVendedor is 'S' and a base
        // date is set. Example: a base date on the 1st with flag 'S' widens the window from the
        // 1st to the end of today; with flag 'N' the window stays today only.
        if (parametros is not null)
        {
            filtros.ConsideraTelefoneContatos = parametros.ContabilizaContatosTelefone == 'S';

            if (parametros.UtilizaDtaBaseVendedor == 'S')
            {
                if (parametros.DtaBaseContatos.HasValue)
                    filtros.DtaInicio = parametros.DtaBaseContatos;
            }
        }

        // The leads module builds the SQL from the filter, then runs it together with the request
        // to produce the selection.
        var sql = leadsEntradaModulo.ObtemSqlVendedoresFaa(filtros);

        return leadsEntradaModulo.SelecionaVendedoresFaa(request, sql);
    }

    public string VerificarParametrosExistentesRennotiaLead(int empresa, int revenda)
    {
        var parametroModel = leadsEntradaModulo.ObterParamentrosRennotiaLeads(empresa,revenda);
        
        List<string> camposNulos = new();
        // Each public property of the parameter result is read by reflection, and every null one
        // adds its Display name. Example: two unset properties produce a single 412 that lists
        // both names separated by ", ". Non-nullable value-type properties are never null, so only
        // nullable ones can be reported.
        foreach (var property in parametroModel.GetType().GetProperties())
        {
            var value = property.GetValue(parametroModel);
            var attr = property.GetCustomAttribute<DisplayAttribute>();
            if (value == null)
                camposNulos.Add(attr!.Name);
        }
        
        if(camposNulos.Any())
            throw new BeltaroException($"Os seguintes campos não estão preenchidos: {string.Join(", ", camposNulos)}! Verificar em Fábrica > Parâmetros RENNOTIA > Central Leads!", 
                "", default, 412);
        
        return "Todos os campos estão preenchidos!";
    }
    
    public ParametrosLeadRennotiaResult ObterParamentrosRennotiaCentralLeads(int empresa, int revenda)
    {
        // Runs the same parameter query as the check above and returns the result without testing
        // for nulls.
        return leadsEntradaModulo.ObterParamentrosRennotiaLeads(empresa,revenda);
    }

    /// <summary>
    /// Builds a new RENNOTIAParametroModulo without the shared DbContext. An empty result from the send
    /// is treated as an error even though the lead status has already been changed.
    /// </summary>
    public string EnvioOportunidadesPeloContato(AtualizaStatusLeadRennotiaRequest request)
    {
        var rennotiaParametroModulo = new RENNOTIAParametroModulo();
        
        var parametros = rennotiaParametroModulo.ObterParametrosEnvioOportunidades(request.Empresa, request.Revenda);

        // Without send parameters for this company and dealer, the method stops here before the
        // send model is built.
        if (parametros == null)
            throw new BeltaroParametrosRequestInvalidos("URL ou Inicio de Envio para integração do Envio de Oportunidades não definidos. Acesse Fábrica RENNOTIA => Parâmetros => Envio Oportunidades API: URL para Endpoint de Envio Oportunidades");
        
        var rennotiaParametroEnvioOportunidadesModel = new RennotiaParametroEnvioOportunidadesModel
        {
            UrlEnvioOportunidades   = parametros.UrlEnvioOportunidades,
            Empresa                 = request.Empresa, 
            Revenda                 = request.Revenda, 
            IdLeadRennotia               = request.IdLeadRennotia, 
            IdStatusOportunidade    = request.IdStatusOportunidade
        };
        
        // The start value and a model carrying the URL, lead id and status id go to the
        // integration service. The third argument is true, and the out value is discarded.
        var retorno = new RennotiaIntegracaoEnvioOportunidadesService()
            .EnviarOportunidades(parametros.InicioEnvioOportunidades, rennotiaParametroEnvioOportunidadesModel, true, out _);
        
        if (retorno is null || retorno.Count is 0)
            throw new BeltaroParametrosRequestInvalidos("Nenhuma oportunidade encontrada.");

        return "Oportunidade enviada com sucesso.";
    }
}
