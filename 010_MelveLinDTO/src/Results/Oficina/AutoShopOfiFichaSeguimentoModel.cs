/*
 * Maps a vehicle follow-up record to table columns through DataAnnotations Column names, with
 * Required and MaxLength checks on the key fields. The trailing comments record each column's SQL
 * type. The properties without Column hold client, user, brand, descriptions and two catalog
 * response objects that are filled alongside the row. Revenda is an int although its column
 * comment says CHAR(3), so a conversion happens wherever the value crosses that boundary.
 */
using MelveLin.DTO.Responses.Tordavo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Oficina;

public class AutoShopOfiFichaSeguimentoModel
{
    [Required]
    [Column("EMPRESA")] /*SMALLINT NOT NULL*/
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")] /*CHAR(3) NOT NULL*/
    public int Revenda { get; set; }

    /// <summary>
    /// MaxLength(17) matches the CHAR(17) column, so validation rejects an 18-character chassis
    /// before it reaches storage.
    /// </summary>
    [Required]
    [MaxLength(17)]
    [Column("CHASSI")] /*CHAR(17) NOT NULL*/
    public string Chassi { get; set; }

    [Required]
    [MaxLength(7)]
    [Column("PLACA")] /*CHAR(07) NOT NULL*/
    public string Placa { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("MODELO")] /*CHAR(20)*/
    public string Modelo { get; set; }

    [Required]
    [Column("COMBUSTIVEL")] /*CHAR(1)*/
    public char Combustivel { get; set; }

    [Required]
    [MaxLength(10)]
    [Column("COR")] /*CHAR(10)*/
    public string Cor { get; set; }

    /// <summary>
    /// The columns commented without NOT NULL use nullable types, so a missing database value reads
    /// as null rather than a default char or 0.
    /// </summary>
    [Column("TIPO_PINTURA")] /*CHAR(1)*/
    public char? TipoPintura { get; set; }

    [Required]
    [Column("CATEGORIA")] /*SMALLINT NOT NULL*/
    public int Categoria { get; set; }

    [Required]
    [Column("ANO_MODELO")] /*SMALLINT NOT NULL*/
    public int AnoModelo { get; set; }

    [Required]
    [Column("ANO_FABRICACAO")] /*SMALLINT NOT NULL*/
    public int AnoFabricacao { get; set; }

    [Required]
    [Column("TIPO_VEICULO")] /*CHAR(1) NOT NULL*/
    public char TipoVeiculo { get; set; }

    [Column("KM_ATUAL")] /*INT*/
    public int? KmAtual { get; set; }

    [Column("KM_MEDIA")] /*INT*/
    public int? KmMedia { get; set; }

    [Column("LISTA_NEGRA")] /*CHAR(1)*/
    public char? ListaNegra { get; set; }

    [Column("DTA_PRIMEIRA_VENDA")] /*DATE*/
    public DateTime? DtaPrimeiraVenda { get; set; }

    /// <summary>
    /// From here the properties carry no Column attribute, so a mapper that honors the attribute
    /// falls back to the property name.
    /// </summary>
    public int? Cliente { get; set; }
    public string ClienteNome { get; set; }
    public int Usuario { get; set; }

    public string Marca { get; set; }

    public FraVeiculoVinculadoCatalogoResponse VeiculoVinculadoCatalogo { get; set; }

    public FraVeiculoResponse FraVeiculo { get; set; }

    /// <summary>
    /// This string column sits beside the VeiculoVinculadoCatalogo object, and each is set
    /// independently.
    /// </summary>
    [Column("VINCULADO_CATALOGO")]
    public string VinculadoCatalogo { get; set; }
    public string DesCombustivel { get; set; }
    public string DesCategoriaVeiculo { get; set; }
    public string DesCor { get; set; }
    public string DesModelo { get; set; }
}
