/*
 * Shapes one vehicle record offered for sale, joining database columns named through [Column] with
 * further web price, warranty and listing fields that carry no column name. Each member is a plain
 * settable property, so whatever maps or deserializes the data fills them, and nothing in the
 * class validates or derives a value.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class EstoqueDisponivelVendaModel
{
     [Column("VEICULO")]
     public string Veiculo { get; set; }

     [Column("EMPRESA")]
     public string Empresa { get; set; }

     [Column("NUMERO_DN")]
     public string NumeroDn { get; set; }

     [Column("CHASSI")]
     public string Chassi { get; set; }

     [Column("CIDADE")]
     public string Cidade { get; set; }

     /// <summary>
     /// Both sale dates are non-nullable DateTime, so an unset value stays DateTime.MinValue
     /// instead of null.
     /// </summary>
     [Column("DTA_PRIMEIRA_VENDA")]
     public DateTime DtaPrimeiraVenda { get; set; }

     [Column("DTA_VENDA")]
     public DateTime DtaVenda { get; set; }

     [Column("ANO_MODELO")]
     public int AnoModelo { get; set; }

     [Column("TIPO_TRANSMISSAO")]
     public string TipoTransmissao { get; set; }

     [Column("KM_ATUAL")]
     public int KmAtual { get; set; }

     [Column("CATEGORIA_VEICULO")]
     public string CategoriaVeiculo { get; set; }

     [Column("NOME_MARCA")]
     public string NomeMarca { get; set; }

     [Column("DES_MODELO")]
     public string DesModelo { get; set; }

     /// <summary>
     /// Maps to a mixed-case column name, unlike the others, and stays distinct from DES_MODELO
     /// above.
     /// </summary>
     [Column("DescricaoModelo")]
     public string DescricaoModelo { get; set; }

     [Column("PORTAS")]
     public int Portas { get; set; }

     [Column("POTENCIA_MOTOR")]
     public string PotenciaMotor { get; set; }

     [Column("PLACA")]
     public string Placa { get; set; }

     [Column("DES_COMBUSTIVEL")]
     public string DesCombustivel { get; set; }

     [Column("VEI_OBS")]
     public string VeiObs { get; set; }

     [Column("TIPO_VEICULO")]
     public string TipoVeiculo { get; set; }

     [Column("DES_COR")]
     public string DesCor { get; set; }

     [Column("DES_VEICULO")]
     public string DesVeiculo { get; set; }

     [Column("NOME")]
     public string Nome { get; set; }

     [Column("DDD_TELEFONE")]
     public string DddTelefone { get; set; }

     [Column("TELEFONE")]
     public string Telefone { get; set; }

     [Column("MODELO")]
     public string Modelo { get; set; }

     /// <summary>
     /// From here on no [Column] is given, so a mapper that honours the attribute matches these by
     /// property name.
     /// </summary>
     public string PossuiRegistroWebParaAtualizar { get; set; }
     public int QtdMesesGarantia { get; set; }
     /// <summary>
     /// The three web prices are double rather than decimal, so arithmetic on them carries binary
     /// floating-point rounding.
     /// </summary>
     public double WebValOriginalComTaxas { get; set; }
     public double WebValSemTaxas { get; set; }
     public double WebValComTaxas { get; set; }
     public string Versao { get; set; }
     public string CorInterna { get; set; }
     public int QtdLugares { get; set; }
     /// <summary>
     /// DesCategoria is the only property in this class declared as a nullable string.
     /// </summary>
     public string? DesCategoria { get; set; }
     public int TempoDeUsoAnos { get; set; }

}
