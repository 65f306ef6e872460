using MelveLin.DTO.Models.Tordavo;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Tordavo
{
    /// <summary>
    /// Classe respnsável por armazenar os dados necessários para consulta nos serviçoes Tordavo
    /// </summary>
    public class FraDadosRequest
    {
        /// <summary>
        /// Identifica a operação a ser realizada
        /// </summary>
        [Required]
        public string Operacao { get; set; }
        /// <summary>
        /// CNPJ da empresa/revenda
        /// </summary>
        [Required]
        public string Cnpj { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        public string MercadoId { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        [JsonProperty(PropertyName = "grant_type")]
        public string GrantType { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        [JsonProperty(PropertyName = "client_id")]
        public string ClientId { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        [JsonProperty(PropertyName = "client_secret")]
        public string ClientSecret { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        public string AzureFunctionsUrl { get; set; }
        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        public string AzureFunctionsKey { get; set; }

        /// <summary>
        /// Informe o valor recebido
        /// </summary>
        [Required]
        public int PageSizeConsultaApi { get; set; }

        /// <summary>
        /// Informe o Grant_type v1
        /// </summary>
        [JsonProperty(PropertyName = "grant_type_v1")]
        public string GrantTypeV1 { get; set; }
        /// <summary>
        /// Informe o Client_ID v1
        /// </summary>
        [JsonProperty(PropertyName = "client_id_v1")]
        public string ClientIdV1 { get; set; }
        /// <summary>
        /// Informe o Client_Secret v1
        /// </summary>
        [JsonProperty(PropertyName = "client_secret_v1")]
        public string ClientSecretV1 { get; set; }
        /// <summary>
        /// Procedimento para preencher os dados do Tordavo
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        public void FraPreencheDadosComunicacao(FraParametroComunicacao fraParametroComunicacao)
        {
            // Copies only the two credential sets, MercadoId and Cnpj. Operacao,
            // AzureFunctionsUrl, AzureFunctionsKey and PageSizeConsultaApi are left untouched
            // here. A null argument throws NullReferenceException on this first assignment.
            GrantType = fraParametroComunicacao.GrantType;
            ClientId = fraParametroComunicacao.ClientId;
            ClientSecret = fraParametroComunicacao.ClientSecret;
            MercadoId = fraParametroComunicacao.MercadoId;
            Cnpj = fraParametroComunicacao.Cnpj;
            // The V1 grant type, client id and secret are copied alongside the current ones, so
            // every request built through this method carries both sets.
            GrantTypeV1 = fraParametroComunicacao.GrantTypeV1;
            ClientIdV1 = fraParametroComunicacao.ClientIdV1;
            ClientSecretV1 = fraParametroComunicacao.ClientSecretV1;
        }
    }
    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados ao Segmento
    /// </summary>
    public class FraSegmentoRequest : FraDadosRequest
    {
        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada ao Segmento
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        public FraSegmentoRequest(FraParametroComunicacao fraParametroComunicacao)
        {
            // Operacao is the operation key sent with the request. The literal does not always
            // match the class name (for example "Marcas", "Utilizacao", "VeiculoPorPlaca"), so do
            // not derive it from the type. Constructors perform no validation. [Required] is
            // checked only when the object goes through DataAnnotations validation.
            Operacao = "Segmento";

            // Runs last, but it touches neither Operacao nor any subclass field, so its position
            // among the assignments does not change the result.
            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados a Montadora
    /// </summary>
    public class FraMontadoraRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Segmento { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada a Montadora
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="segmento">Recebe o segmento</param>
        public FraMontadoraRequest(FraParametroComunicacao fraParametroComunicacao, string segmento)
        {
            Operacao = "Montadora";
            Segmento = segmento;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }

    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados ao Veiculo pela Placa
    /// </summary>
    public class FraVeiculoPlacaRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Placa { get; set; }

        /// <summary>
        /// Campo que consulta o veículo apenas no BD do no Sistema
        /// </summary>
        public bool ConsultaVeiculoApenasBD { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada ao Veiculo pela Placa
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="placa">Recebe a placa</param>
        /// <param name="consultaVeiculoApenasBD">Campo que consulta o veículo apenas no BD do no Sistema</param>
        public FraVeiculoPlacaRequest(FraParametroComunicacao fraParametroComunicacao, string placa, bool consultaVeiculoApenasBD = false)
        {
            // Placa has no [Required] here, unlike FraProdutosPorPlacaRequest. The database-only
            // flag is false when the argument is omitted.
            Operacao = "VeiculoPorPlaca";
            Placa = placa;
            ConsultaVeiculoApenasBD = consultaVeiculoApenasBD;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados ao Veiculo Modelo
    /// </summary>
    public class FraVeiculoModeloRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Segmento { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Montadora { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada ao Veiculo Modelo 
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="segmento">Recebe o segmento</param>
        /// <param name="montadora">Recebe a montadora</param>
        public FraVeiculoModeloRequest(FraParametroComunicacao fraParametroComunicacao, string segmento, string montadora)
        {
            Operacao = "VeiculoModelo";
            Segmento = segmento;
            Montadora = montadora;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados ao Ano
    /// </summary>
    public class FraAnoRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Segmento { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Montadora { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Modelo { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada ao Ano
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="segmento">Recebe o segmento</param>
        /// <param name="montadora">Recebe a montadora</param>
        /// <param name="modelo">Recebe o modelo</param>
        public FraAnoRequest(FraParametroComunicacao fraParametroComunicacao, string segmento, string montadora, string modelo)
        {
            Operacao = "Ano";
            Segmento = segmento;
            Montadora = montadora;
            Modelo = modelo;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados a Versão
    /// </summary>
    public class FraVersaoRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Segmento { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Montadora { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Modelo { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada a Versão
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="segmento">Recebe o segmento</param>
        /// <param name="montadora">Recebe a montadora</param>
        /// <param name="modelo">Recebe o modelo</param>
        public FraVersaoRequest(FraParametroComunicacao fraParametroComunicacao, string segmento, string montadora, string modelo)
        {
            Operacao = "Versao";
            Segmento = segmento;
            Montadora = montadora;
            Modelo = modelo;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function com parametros para paginação
    /// </summary>
    public class FraPaginadoRequest : FraDadosRequest
    {
        /// <summary>
        /// Paginar as informações da página atual
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// Quantidade de registros por página
        /// </summary>
        public int PageSize { get; set; } = 10;
        /// <summary>
        /// Procedimento para definir o PageSize na consulta com base no que vem de parametro.
        /// Esse parametro é configurado no Management Studio *Parametros Tordavo
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        public void FraPreenchePageSizeComunicacao(FraParametroComunicacao fraParametroComunicacao)
        {
            // A PageSize above zero is kept. Zero or a negative value falls back to the configured
            // PageSizeConsultaApi: a caller 0 with 50 configured gives 50, and a caller 25 gives
            // 25. The configured value is used as is, even when it is 0. Every constructor shown
            // assigns PageSize before calling this, so the initial 10 never decides the result for
            // them.
            PageSize = PageSize > 0 ? PageSize : System.Convert.ToInt32(fraParametroComunicacao.PageSizeConsultaApi);
        }

    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados a Produtos por Placa
    /// </summary>
    public class FraProdutosPorPlacaRequest : FraPaginadoRequest
    {

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Placa { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Pesquisa { get; set; }

        /// <summary>
        /// Procedimento para preencher os dados comuns quando a operação for relacionada ao Produtos por Placa
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="pageIndex">Página a ser exibida</param>
        /// <param name="pageSize">Tamanho da Página a ser exibida</param>
        /// <param name="placa">Placa</param>
        /// <param name="pesquisa">Campo de Pesquisa</param>
        public FraProdutosPorPlacaRequest(FraParametroComunicacao fraParametroComunicacao, int pageIndex, int pageSize, string placa, string pesquisa)
        {
            Operacao = "ProdutosPorPlaca";
            PageIndex = pageIndex;
            PageSize = pageSize;
            Placa = placa;
            Pesquisa = pesquisa;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
            // Must run after PageSize is assigned. If called earlier, the caller's pageSize would
            // overwrite the fallback and a 0 would be sent unchanged.
            FraPreenchePageSizeComunicacao(fraParametroComunicacao);
        }

    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function relacionados a Produtos por Dados Veiculo
    /// </summary>
    public class FraProdutosPorDadosVeiculoRequest : FraPaginadoRequest
    {

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Pesquisa { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Segmento { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Montadora { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Ano { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Versao { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string SistemaId { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public List<string> MarcasId { get; set; }

        /// <summary>
        /// Método para preencher os dados da requisição de Produtos pelos Dados do Veículo
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="pageIndex">Página a ser exibida</param>
        /// <param name="pageSize">Tamanho da Página a ser exibida</param>
        /// <param name="pesquisa">Pesquisa digitada pelo procurar</param>
        /// <param name="dadosVeiculo">Recebe o model com os dados do Veículo</param>
        /// <param name="fraMarcaId">Retorna o Marca Id</param>
        public FraProdutosPorDadosVeiculoRequest(FraParametroComunicacao fraParametroComunicacao, int pageIndex, int pageSize, string pesquisa, FraDadosVeiculoModel dadosVeiculo, List<string> fraMarcaId)
        {
            Operacao = "ProdutosPorDadosVeiculo";
            PageIndex = pageIndex;
            PageSize = pageSize;
            Pesquisa = pesquisa;
            // A null dadosVeiculo throws NullReferenceException here, after Operacao, the page
            // fields and Pesquisa have already been set.
            Segmento = dadosVeiculo.Segmento;
            Montadora = dadosVeiculo.Montadora;
            Modelo = dadosVeiculo.Modelo;
            Ano = dadosVeiculo.Ano;
            Versao = dadosVeiculo.Versao;
            SistemaId = dadosVeiculo.SistemaId;
            // The caller's list is stored by reference, so later changes to it show up in this
            // request. A null list stays null.
            MarcasId = fraMarcaId;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
            FraPreenchePageSizeComunicacao(fraParametroComunicacao);
        }

    }

    /// <summary>
    /// Paged request for the system list. Unlike the by-brand and text-search requests, the
    /// configured page size fallback is applied.
    /// </summary>
    public class FraSistemaRequest : FraPaginadoRequest
    {
        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada ao Sistema
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="pageIndex">Página a ser exibida</param>
        /// <param name="pageSize">Tamanho da Página a ser exibida</param>
        public FraSistemaRequest(FraParametroComunicacao fraParametroComunicacao, int pageIndex, int pageSize)
        {
            Operacao = "Sistema";
            PageIndex = pageIndex;
            PageSize = pageSize;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
            FraPreenchePageSizeComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Lists brands. It sends only the common communication data, with no filter field.
    /// </summary>
    public class FraMarcaRequest : FraDadosRequest
    {
        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Marca
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        public FraMarcaRequest(FraParametroComunicacao fraParametroComunicacao)
        {
            Operacao = "Marcas";

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Product usage lookup. It stores the product id as IdProduto, the same name used by
    /// FraProdutosAlternativosRequest.
    /// </summary>
    public class FraProdutoUtilizacaoRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string IdProduto { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Produto Utilizacao
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="idProduto">ID do produto na Tordavo</param>
        public FraProdutoUtilizacaoRequest(FraParametroComunicacao fraParametroComunicacao, string idProduto)
        {
            Operacao = "Utilizacao";
            IdProduto = idProduto;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    public class FraProdutosAlternativosRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string IdProduto { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Produto Alternativos
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="idProduto">ID do produto na Tordavo</param>
        public FraProdutosAlternativosRequest(FraParametroComunicacao fraParametroComunicacao, string idProduto)
        {
            Operacao = "ProdutosAlternativos";
            IdProduto = idProduto;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Link or unlink data for one stock item against a catalogue product. It does not derive from
    /// FraDadosRequest, so it carries no credentials or Operacao. VinculaDesvincula passes
    /// validation only as uppercase V (link) or D (unlink), because RegularExpressionAttribute must
    /// match the whole string value, so lowercase fails. When omitted, the initializer makes it V.
    /// </summary>
    public class FraVinculoItemCatalogo
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string TordavoProdutoId { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string FraMarcaId { get; set; }

        /// <summary>
        /// INDIFERENTE:
        /// Campo recebido
        /// </summary>
        [Required]
        [RegularExpression("[VD]", ErrorMessage = "V: Vincula Item;  D: Desvincula Item")]
        public char VinculaDesvincula { get; set; } = 'V';
    }

    /// <summary>
    /// Each flag is independent and defaults to false, so an omitted flag reads as not requested.
    /// </summary>
    public class FraAtualizaItem
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        public bool AtualizaDescricao { get; set; }
        /// <summary>
        /// Campo recebido
        /// </summary>
        public bool AtualizaCodigoFrabricante { get; set; }
        /// <summary>
        /// Campo recebido
        /// </summary>
        public bool AtualizaEanCod { get; set; }
        /// <summary>
        /// Campo recebido
        /// </summary>
        public bool AtualizaNcm { get; set; }
        /// <summary>
        /// Campo recebido
        /// </summary>
        public bool AtualizaImagens { get; set; }
    }

    /// <summary>
    /// Also outside FraDadosRequest, with no credentials or Operacao. VinculaItem and AtualizaItem
    /// carry no [Required], so either may be null after binding, and MarcaCod is nullable.
    /// </summary>
    public class FraVinculaItemEstoqueCatalogoRequest
    {

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string? MarcaCod { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public FraVinculoItemCatalogo VinculaItem { get; set; }
        /// <summary>
        /// Campo recebido
        /// </summary>
        public FraAtualizaItem AtualizaItem { get; set; }
    }

    /// <summary>
    /// The constructor takes pageSize before pageIndex, the reverse of the paged requests that take
    /// pageIndex first. Both are int, so swapped arguments still compile.
    /// </summary>
    public class FraProdutosPorMarcaRequest : FraPaginadoRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        public string MarcaId { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Pesquisa de produto por Marca
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="marcaId">ID da marca no Tordavo</param>
        /// <param name="pageSize">Tamanho da página da pesquisa</param>
        /// <param name="pageIndex">Indice da página da pesquisa</param>
        public FraProdutosPorMarcaRequest(FraParametroComunicacao fraParametroComunicacao, string marcaId, int pageSize, int pageIndex)
        {
            Operacao = "ProdutosPorMarca";
            MarcaId = marcaId;
            PageSize = pageSize;
            PageIndex = pageIndex;

            // No page size fallback follows here. pageSize is kept exactly as passed, including 0
            // or a negative value.
            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// The Ids list is stored by reference. [Required] rejects only null, so an empty list passes
    /// validation.
    /// </summary>
    public class FraProdutosPorIdsRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public List<string> Ids { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Pesquisa de produtos por Ids
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="ids">IDs dos produto a ser consultado no TORDAVO</param>
        public FraProdutosPorIdsRequest(FraParametroComunicacao fraParametroComunicacao, List<string> ids)
        {
            Operacao = "ProdutosPorIds";
            Ids = ids;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Sends only the common communication data. Nothing beyond Operacao, the credentials,
    /// MercadoId and Cnpj is set.
    /// </summary>
    public class FraTesteComunicacaoRequest : FraDadosRequest
    {
        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a testar a comunicação com o Tordavo
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        public FraTesteComunicacaoRequest(FraParametroComunicacao fraParametroComunicacao)
        {
            Operacao = "TesteComunicacao";

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// The product id is stored in Id, not IdProduto as in the usage and alternatives requests, so
    /// it serializes under a different property name.
    /// </summary>
    public class FraProdutoPorIdRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a uma consulta de produto por Id do Tordavo
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="idProduto">Id do produto no Tordavo</param>
        public FraProdutoPorIdRequest(FraParametroComunicacao fraParametroComunicacao, string idProduto)
        {
            Operacao = "ProdutoPorId";
            Id = idProduto;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Same pageSize-then-pageIndex order as FraProdutosPorMarcaRequest, and no page size fallback
    /// is applied. MarcaIds may be null and is then kept as null.
    /// </summary>
    public class FraProdutosPesquisaTextoRequest : FraPaginadoRequest
    {

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string Pesquisa { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public List<string>? MarcaIds { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a Pesquisa de produto por texto
        /// </summary>
        public FraProdutosPesquisaTextoRequest(FraParametroComunicacao fraParametroComunicacao, string pesquisa, List<string>? marcaIds, int pageSize, int pageIndex)
        {
            Operacao = "ProdutosPesquisaTexto";
            MarcaIds = marcaIds;
            Pesquisa = pesquisa;
            PageSize = pageSize;
            PageIndex = pageIndex;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// FamiliaId comes after the page arguments, and the page size fallback applies.
    /// </summary>
    public class FraProdutosRelacionadosRequest : FraPaginadoRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        public string FamiliaId { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a pesquisa de produto pela Id da familia
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="pageIndex">Página a ser exibida</param>
        /// <param name="pageSize">Tamanho da Página a ser exibida</param>
        public FraProdutosRelacionadosRequest(FraParametroComunicacao fraParametroComunicacao, int pageIndex, int pageSize, string familiaId)
        {
            Operacao = "ProdutosRelacionados";
            PageIndex = pageIndex;
            PageSize = pageSize;
            FamiliaId = familiaId;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
            FraPreenchePageSizeComunicacao(fraParametroComunicacao);
        }
    }

    /// <summary>
    /// Only PartNumber is [Required]. MarcaId may be null or empty.
    /// </summary>
    public class FraProdutoPartNumberMarcaRequest : FraDadosRequest
    {
        /// <summary>
        /// Campo recebido
        /// </summary>
        [Required]
        public string PartNumber { get; set; }

        /// <summary>
        /// Campo recebido
        /// </summary>
        public string MarcaId { get; set; }

        /// <summary>
        /// Método para preencher os dados comuns quando a operação for relacionada a uma consulta de produto por PartNumber e Marca
        /// </summary>
        /// <param name="fraParametroComunicacao">Objeto: fraParametroComunicacao</param>
        /// <param name="partNumber">PartNumber</param>
        /// <param name="marcaId">MarcaId</param>
        public FraProdutoPartNumberMarcaRequest(FraParametroComunicacao fraParametroComunicacao, string partNumber, string marcaId)
        {
            Operacao = "ProdutoPorPartNumberMarca";
            PartNumber = partNumber;
            MarcaId = marcaId;

            FraPreencheDadosComunicacao(fraParametroComunicacao);
        }
    }
}
