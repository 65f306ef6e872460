using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Tordavo
{
    /// <summary>
    /// Classe para ser usada como base para models
    /// </summary>
    public class FraMelveLinRequest
    {
        /// <summary>
        /// Empresa (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Utilizado como base para requisições paginadas
    /// </summary>
    public class FraMelveLinPaginadoRequest : FraBeltaroProdutosDadosVeiculoBase
    {
        /// <summary>
        /// Paginar as informações da página atual
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// Quantidade de registros por página
        /// </summary>
        public int PageSize { get; set; } = 10;
    }

    /// <summary>
    /// Utilizado como base para requisições paginadas
    /// </summary>
    public class FraMelveLinPaginadoEmpRevRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Paginar as informações da página atual
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// Quantidade de registros por página
        /// </summary>
        public int PageSize { get; set; } = 10;
    }

    /// <summary>
    /// Utilizado para listar os segmentos
    /// </summary>
    public class FraMelveLinSegmentoRequest : FraMelveLinRequest { }

    /// <summary>
    /// Utilizado para tratar os filtros de Segmento
    /// </summary>
    public class FraMelveLinSegmentoFiltro
    {
        /// <summary>
        /// Segmento a ser buscado 
        /// </summary>
        public string Segmento { get; set; }
    }

    /// <summary>
    /// Utilizado para listar as montadoras
    /// </summary>
    public class FraMelveLinMontadoraRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada
        /// </summary>
        [Required]
        public string Segmento { get; set; }
    }

    /// <summary>
    /// Utilizado para tratar os filtros de Montadora
    /// </summary>
    public class FraMelveLinMontadoraFiltro
    {
        /// <summary>
        /// Montadora a ser buscada
        /// </summary>
        public string Montadora { get; set; }
    }

    /// <summary>
    /// Utilizado para tratar os filtros de VeiculoModelo
    /// </summary>
    public class FraMelveLinVeiculoModeloFiltro
    {
        /// <summary>
        /// Modelo a ser buscada
        /// </summary>
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Utilizado para listar os modelos de veículo
    /// </summary>
    public class FraMelveLinVeiculoModeloRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada, veículo ou moto
        /// </summary>
        [Required]
        public string Segmento { get; set; }
        /// <summary>
        /// Campo para descrição da montadora a ser pesquisada
        /// </summary>
        [Required]
        public string Montadora { get; set; }
    }

    /// <summary>
    /// Utilizado para tratar os filtros de Ano
    /// </summary>
    public class FraMelveLinAnoFiltro
    {
        /// <summary>
        /// Ano a ser buscado
        /// </summary>
        public string Ano { get; set; }
    }

    /// <summary>
    /// Utilizado para listar o ano do modelo de um veículo
    /// </summary>
    public class FraMelveLinAnoModeloRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada
        /// </summary>
        [Required]
        public string Segmento { get; set; }
        /// <summary>
        /// Campo para descrição da montadora a ser pesquisada
        /// </summary>
        [Required]
        public string Montadora { get; set; }
        /// <summary>
        /// Campo para descrição do modelo a ser pesquisada
        /// </summary>
        [Required]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Utilizado para listar o ano do fabricação de um veículo
    /// </summary>
    public class FraMelveLinAnoRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada
        /// </summary>
        [Required]
        public string Segmento { get; set; }
        /// <summary>
        /// Campo para descrição da montadora a ser pesquisada
        /// </summary>
        [Required]
        public string Montadora { get; set; }
        /// <summary>
        /// Campo para descrição do modelo a ser pesquisada
        /// </summary>
        [Required]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Utilizado para tratar os filtros de Versao - veículo
    /// </summary>
    public class FraMelveLinVersaoFiltro
    {
        /// <summary>
        /// Versao a ser buscada no endpoint o que digitou em 'Procurar'
        /// </summary>
        public string Versao { get; set; }
    }

    /// <summary>
    /// Utilizado para listar as verções de um veículo
    /// </summary>
    public class FraMelveLinVersaoRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada
        /// </summary>
        [Required]
        public string Segmento { get; set; }
        /// <summary>
        /// Campo para descrição da montadora a ser pesquisada
        /// </summary>
        [Required]
        public string Montadora { get; set; }
        /// <summary>
        /// Campo para descrição do modelo a ser pesquisada
        /// </summary>
        [Required]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Filtros de Peças para obter resultado do catálogo Tordavo
    /// </summary>
    public class FraBeltaroDadosFiltroPecas
    {
        /// <summary>
        /// Empresa (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda (campo numérico de 3 dígitos, obrigatório)
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Informa o tipo de transação (O campo é Chave Extrangeira da tabela TIPOS_TRANSACAO:
        ///  No caso de Peças: VPC -> Autoatendimento ou VND -> Venda, estoque de vendas.
        ///  No caso de Serviços: VSE -> Serviço Estoque ou VSC - Serviço Cortesia
        /// </summary>
        [Required]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Identifica se as informações são oriundas do Departamento de Serviços ou do módulo Autoatendimento. 4 para Serviçose ou 3 para Autoatendimento.
        /// </summary>
        [Required]
        public int CodigoOrigem { get; set; }
        /// <summary>
        /// Códigos do usuário Solicitante (CODUSU)
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Identificador do usuário deve ter um máximo de 5 digitos.")]
        public int Usuario { get; set; }

        /// <summary>
        /// Informa qual o código do departamento de origem: ‘01’ – Revenda ou ‘04’ - Serviço.
        /// </summary>
        public int? CodigoDepartamento { get; set; }
        /// <summary>
        /// Número do contato de 12 dígitos que está relacionado a solicitação, somente para peças. (opcional)
        /// </summary>
        public long? Contato { get; set; }
    }

    /// <summary>
    /// Utilizado para listar os itens relacionados
    /// </summary>
    public class FraBeltaroItensRelacionados
    {
        /// <summary>
        /// Utilizado para listar os itens da familia utilizados na tela de itens relacionadosDetalhesProduto
        /// </summary>
        [Required]
        public string FamiliaId { get; set; }
    }

    /// <summary>
    ///  Classe contendo os parametros da base para produtos por dados do veiculo (ProdutosDadosVeiculo)
    /// </summary>
    public class FraBeltaroProdutosDadosVeiculoBase
    {
        /// <summary>
        /// Campo de pesquisa da barra de pesquisar
        /// </summary>
        public string? Pesquisa { get; set; }

        /// <summary>
        /// Campo para descrição do segmento a ser pesquisada, veículo ou moto
        /// <b>Esse campo é obrigatorio em alguns casos</b>
        /// </summary>
        public string? Segmento { get; set; }

        /// <summary>
        /// Campo para descrição da montadora a ser pesquisada
        /// <b>Esse campo é obrigatorio em alguns casos</b>
        /// </summary>
        public string? Montadora { get; set; }

        /// <summary>
        /// Campo para descrição do ano do modelo a ser pesquisada
        /// </summary>
        public string? Ano { get; set; }

        /// <summary>
        /// Campo para descrição do modelo a ser pesquisada
        /// <b>Esse campo é obrigatorio em alguns casos</b>
        /// </summary>
        public string? Modelo { get; set; }

        /// <summary>
        /// Campo para descrição da versão a ser pesquisada
        /// </summary>
        public string? Versao { get; set; }

        /// <summary>
        /// Campo para descrição do sistema a ser pesquisada
        /// </summary>
        public string? SistemaId { get; set; }

        /// <summary>
        /// FraMarcaId
        /// </summary>
        public List<string>? FraMarcaId { get; set; }

        /// <summary>
        /// Recebe a lista de itens relacionados _ DTO utilizado
        /// </summary>
        public FraBeltaroItensRelacionados? ItensRelacionados { get; set; }

        /// <summary>
        /// Identificador do produto a ser consultado no TORDAVO
        /// </summary>
        public string? TordavoIdProduto { get; set; }

        /// <summary>
        /// Campo para descrição da placa a ser pesquisada
        /// </summary>
        public string? Placa { get; set; }
    }

    ///<summary>
    ///  Classe para buscar produtos pelo segmento, montadora, modelo, ano, versao e sistema (ProdutosDadosVeiculo)
    /// </summary>
    public class FraBeltaroProdutosDadosVeiculoRequest : FraMelveLinPaginadoRequest
    {
        /// <summary>
        /// Campo para descrição do segmento, montadora, modelo, ano, versao e sistema a ser pesquisada - IFiltroPecas
        /// </summary>
        [Required]
        public FraBeltaroDadosFiltroPecas FiltroPecas { get; set; }
    }

    /// <summary>
    ///  Classe para buscar a lista de sistemas
    /// </summary>
    public class FraMelveLinSistemaRequest : FraMelveLinRequest { }

    /// <summary>
    ///  Utilizado para tratar os parametros utilizados nos filtros de sistema
    /// </summary>
    public class FraMelveLinSistemaFiltro
    {
        /// <summary>
        /// ID do sistema a ser buscado
        /// </summary>
        public string SistemaId { get; set; }
        /// <summary>
        /// Nome do sistema a ser buscado
        /// </summary>
        public string SistemaNome { get; set; }
    }

    /// <summary>
    ///  Classe para buscar a lista de marcas
    /// </summary>
    public class FraMelveLinMarcaRequest : FraMelveLinRequest { }

    /// <summary>
    ///  Classe para as requisições de vincular uma marca TORDAVO a uma marca cadastrada no DMS
    /// </summary>
    public class FraMarcaVinculaCatalogoRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição da marca a ser vinculada
        /// </summary>
        [Required]
        public List<string> MarcaCod { get; set; }
        /// <summary>
        /// Campo para descrição do Id da marca do cadastro TORDAVO a ser buscada
        /// </summary>
        [Required]
        public string FraMarcaId { get; set; }
        /// <summary>
        /// Campo para descrição do nome da marca do cadastro TORDAVO
        /// </summary>
        [Required]
        public string FraMarcaNome { get; set; }
    }

    /// <summary>
    /// Classe para as requisições de desvincular uma marca TORDAVO a uma marca cadastrada no DMS
    /// </summary>
    public class FraMarcaDesvinculaCatalogoRequest
    {
        /// <summary>
        /// Campo para descrição da marca a ser vinculada
        /// </summary>
        [Required]
        public string MarcaCod { get; set; }
        /// <summary>
        /// Campo para descrição do Id da marca do cadastro TORDAVO a ser buscada
        /// </summary>
        [Required]
        public string FraMarcaId { get; set; }
    }

    /// <summary>
    ///  Classe utilizada para buscar locais que um produto está aplicado
    /// </summary>
    public class FraBeltaroUtilizacaoRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Identificador do produto a ser consultado no TORDAVO
        /// </summary>
        [Required]
        public string TordavoIdProduto { get; set; }
    }


    /// <summary>
    ///  Classe utilizada para buscar o detalhe do produto
    /// </summary>
    public class FraBeltaroProdutoIdRequest
    {
        /// <summary>
        /// Identificador do produto a ser consultado no TORDAVO
        /// </summary>
        [Required]
        public string TordavoIdProduto { get; set; }
    }

    /// <summary>
    ///  Classe utilizada para buscar o produtos alternativos
    /// </summary>
    public class FraBeltaroProdutoRequest
    {
        /// <summary>
        /// Identificador do produto a ser consultado no TORDAVO
        /// </summary>
        [Required]
        public string TordavoIdProduto { get; set; }

        /// <summary>
        /// Filtros para classe de Peças
        /// </summary>
        [Required]
        public FraBeltaroDadosFiltroPecas filtroPecas { get; set; }
    }

    /// <summary>
    /// Chave de serviceSearch da Azure Function para Produto por Identificador
    /// </summary>
    public class FraBeltaroProdutosPorIdsRequest : FraMelveLinRequest
    {
        /// <summary>
        /// IDs dos produtos a serem consultados
        /// </summary>
        [Required]
        public List<string> TordavoIdProduto { get; set; }
    }

    /// <summary>
    /// Classe utilizada no teste de comunicação com o Tordavo
    /// </summary>
    public class FraBeltaroTesteComunicacaoRequest : FraMelveLinRequest { }

    ///<summary>
    /// Classe utilizada para o vinculo em massa de itens com o catálogo (VinculoProdutosCatalogo)
    /// </summary>
    public class FraBeltaroVinculoProdutosCatalogo
    {
        /// <summary>
        ///  Se for True - os itens com vinculo serão desconsiderados (Aceita null)
        /// </summary>
        public bool? ItensIntegrados { get; set; }
    }

    /// <summary>
    /// Utilizado para busca do produto por PartNumber e MarcaCod
    /// </summary>
    public class FraBeltaroProdutoPartNumberMarcaoRequest : FraMelveLinRequest
    {
        /// <summary>
        /// Campo para descrição do partNumber a ser pesquisada
        /// </summary>
        [Required]
        public string PartNumber { get; set; }

        /// <summary>
        /// Campo para descrição do marcaCod da montadora a ser pesquisada
        /// </summary>
        [Required]
        public string MarcaCod { get; set; }
    }
}
