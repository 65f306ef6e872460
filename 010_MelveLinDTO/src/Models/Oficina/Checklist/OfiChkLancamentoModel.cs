/*
 * Models a checklist lancamento and the rows that hang off it, plus filter and report shapes.
 * OfiChkLancamentoBaseModel carries the Empresa, Revenda, Contato and Checklist values that
 * identify a lancamento. The photo, item and item-photo types all inherit those values, each
 * adding one more number, so a child row repeats its parent's identifying values instead of
 * referencing a parent object. The report types nest header, vehicle and lancamento data under one
 * request object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    /// <summary>
    /// Required marks all four identifying values, and every derived photo and item type inherits
    /// them.
    /// </summary>
    public class OfiChkLancamentoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required]
        [Column("CHECKLIST")]
        public int Checklist { get; set; }
    }

    public class OfiChkLancamentoModel : OfiChkLancamentoBaseModel
    {
        [Column("DES_CHECKLIST")]
        public string DesChecklist { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("DTA_LANCAMENTO")]
        public DateTime DtaLancamento { get; set; }

        [Required]
        [Column("NIVEL_COMBUSTIVEL")]
        public double NivelCombustivel { get; set; }

        [Required]
        [Column("KILOMETRAGEM")]
        public int Kilometragem { get; set; }

        /// <summary>
        /// NroPrisma is nullable and not Required, unlike Kilometragem, so a row can be stored
        /// without it. CorPrisma, capped at 8 characters, has no Required either.
        /// </summary>
        [Column("NRO_PRISMA")]
        public int? NroPrisma { get; set; }

        [MaxLength(8)]
        [Column("COR_PRISMA")]
        public string CorPrisma { get; set; }

        [MaxLength(400)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("STATUS")]
        public char Status { get; set; }

        [Column("ASSINATURA")]
        public byte[] Assinatura { get; set; }

        //objetos relacionados
        public List<OfiChkLancamentoFotoModel> Fotos { get; set; } = new List<OfiChkLancamentoFotoModel>();
        /// <summary>
        /// Both related lists start empty rather than null, so callers can add photos or items
        /// right after construction. Neither list carries a Column attribute.
        /// </summary>
        public List<OfiChkLancamentoItemModel> Itens { get; set; } = new List<OfiChkLancamentoItemModel>();
    }

    /// <summary>
    /// A photo is identified by the four base values plus ChkFoto. For Empresa 1, Revenda 2,
    /// Contato 3 and Checklist 4, the photos differ only in ChkFoto.
    /// </summary>
    public class OfiChkLancamentoFotoBaseModel : OfiChkLancamentoBaseModel
    {
        [Required]
        [Column("CHK_FOTO")]
        public int ChkFoto { get; set; }
    }

    public class OfiChkLancamentoFotoModel : OfiChkLancamentoFotoBaseModel
    {
        [Required]
        [Column("FOTO")]
        public byte[] Foto { get; set; }
    }

    /// <summary>
    /// An item is identified by the four base values plus ItemChecklist, the same ITEM_CHECKLIST
    /// number that the item models use.
    /// </summary>
    public class OfiChkLancamentoItemBaseModel : OfiChkLancamentoBaseModel
    {
        [Required]
        [Column("ITEM_CHECKLIST")]
        public int ItemChecklist { get; set; }
    }

    public class OfiChkLancamentoItemModel : OfiChkLancamentoItemBaseModel
    {
        [Required]
        [MaxLength(40)]
        [Column("DES_ITEM_CHECKLIST")]
        public string DesItemChecklist { get; set; }

        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        [Column("DES_CATEGORIA")]
        public string DesCategoria { get; set; }

        /// <summary>
        /// Ok and Na are strings here, while Status above is a char, and no attribute limits their
        /// length.
        /// </summary>
        [Column("OK")]
        public string Ok { get; set; }

        [Column("NA")]
        public string Na { get; set; }

        [MaxLength(400)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        //objetos relacionados
        public List<OfiChkLancamentoItemFotoModel> Fotos { get; set; } = new List<OfiChkLancamentoItemFotoModel>();
    }

    /// <summary>
    /// Item photos derive from the item base, not from the lancamento photo base, so their key is
    /// the four base values, ItemChecklist and ChkFotoItem. Two photos of item 7 therefore differ
    /// only in ChkFotoItem.
    /// </summary>
    public class OfiChkLancamentoItemFotoBaseModel : OfiChkLancamentoItemBaseModel
    {
        [Required]
        [Column("CHK_FOTO_ITEM")]
        public int ChkFotoItem { get; set; }
    }

    public class OfiChkLancamentoItemFotoModel : OfiChkLancamentoItemFotoBaseModel
    {
        [Required]
        [Column("FOTO")]
        public byte[] Foto { get; set; }
    }

    /// <summary>
    /// The properties carry SQLPaginacaoFiltro attributes with alias-qualified column text.
    /// Situacao is a non-nullable int, so it holds 0 when not set.
    /// </summary>
    public class OfiChecklistLancamentoStatusFiltro
    {
        [SQLPaginacaoFiltro("OCC.DES_CHECKLIST")]
        public string DesChecklist { get; set; }

        [SQLPaginacaoFiltro("OA.SITUACAO")]
        public int Situacao { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are plain ints, while Contato, NomeCliente, Placa and the
    /// DataInicio–DataFim range are nullable and can be left out.
    /// </summary>
    public class OfiChkLancamentoFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public string? NomeCliente { get; set; }
        public string? Placa { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }

    /// <summary>
    /// Flat summary of one lancamento with Nome beside the Usuario number. Unlike
    /// OfiChkLancamentoModel, it has no lists or validation attributes.
    /// </summary>
    public class OfiChkLancamentoChecklistModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Checklist { get; set; }
        public string? DesChecklist { get; set; }
        public int Usuario { get; set; }
        public string? Nome { get; set; }
        public DateTime DtaLancamento { get; set; }
    }

    /// <summary>
    /// Holds the vehicle and people text for a lancamento, alongside the same Empresa, Revenda,
    /// Contato and Checklist values plus Usuario.
    /// </summary>
    public class OfiChkLancamentoVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        public int Checklist { get; set; }
        public string Cliente { get; set; }
        public string Veiculo { get; set; }
        public string Placa { get; set; }
        public string Consultor { get; set; }
    }

    /// <summary>
    /// Inherits every lancamento field, including the Fotos and Itens lists, and adds Situacao with
    /// optional DesSituacao, NroOs and NroOrcamento.
    /// </summary>
    public class OfiChkLancamentoChecklistStatusRelatorioModel : OfiChkLancamentoModel
    {
        public int Situacao { get; set; }
        public string? DesSituacao { get; set; }
        public int? NroOs { get; set; }
        public int? NroOrcamento { get; set; }
    }

    /// <summary>
    /// UtilizaNomeFantasia is a nullable char and LogoMarca holds nullable bytes, so either can be
    /// absent from the header.
    /// </summary>
    public class OfiChkLancamentoChecklistheaderModel
    {
        public string? NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public char? UtilizaNomeFantasia { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public int Cep { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public int DddTelefone { get; set; }
        public long Telefone { get; set; }
        public string  Email { get; set; }
        public string EmailTrabalho { get; set; }
        public int DddCelular { get; set; }
        public long Celular { get; set; }
        public string Cnpj { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
        public int Usuario { get; set; }
        public string? Atendente { get; set; }
        public long Contato { get; set; }
        public byte[]? LogoMarca { get; set; }
        public int Departamento { get; set; }
        public string? NomeDepartamento { get; set; }
    }

    public class OfiChkLancamentoRelatorioModel
    {
        public OfiChkLancamentoChecklistheaderModel? DadosHeader { get; set; }
        public OfiChkLancamentoVeiculo? DadosVeiculo { get; set; }
        public OfiChkLancamentoChecklistStatusRelatorioModel? DadosLancamento { get; set; }
    }

    /// <summary>
    /// Bundles the identifying numbers, a list of FiltroRelatorioBaseModel entries and the
    /// assembled DadosRelatorio. Contato and Checklist are nullable, so either can be omitted; the
    /// filter list has no initializer.
    /// </summary>
    public class OfiChkLancamentoChecklistRelatorioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public int? Checklist { get; set; }
        public int Usuario { get; set; }
        public List<FiltroRelatorioBaseModel> FiltroRelatorio { get; set; }
        public OfiChkLancamentoRelatorioModel DadosRelatorio { get; set; }
    }

    /// <summary>
    /// Builds on the vehicle model by adding the TotalItens and TotalItensPreenchidos counts,
    /// status and situacao codes with their text, optional NroOs and NroOrcamento, and
    /// DtaLancamento.
    /// </summary>
    public class OfiChkLancamentoChecklistStatusModel : OfiChkLancamentoVeiculo
    {
        public string DesChecklist { get; set; }
        public int TotalItens { get; set; }
        public int TotalItensPreenchidos { get; set; }
        public string Status { get; set; }
        public string DesStatus { get; set; }
        public int Situacao { get; set; }
        public string? DesSituacao { get; set; }
        public int ? NroOs { get; set; }
        public int ? NroOrcamento { get; set; }
        public DateTime DtaLancamento { get; set; }
    }
}
