/*
 * Full competitor record for a client, extending FatClienteConcorrenteBaseModel with vehicle,
 * value, tax, seller, payment and note fields plus Empresa, Revenda, Contato and Usuario. Each
 * property names its column through the Schema Column attribute. MaxLength bounds the strings, and
 * every numeric field is nullable.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
   public class FatClienteConcorrenteModel : FatClienteConcorrenteBaseModel
   {
      /// <summary>
      /// Only four characters fit: a five-character Marca fails MaxLength validation, while null
      /// passes.
      /// </summary>
      [MaxLength(4), Column("MARCA")]
      public string Marca { get; set; }

      [MaxLength(30), Column("VEICULO")]
      public string Veiculo { get; set; }

      [Column("VALOR")]
      public double? Valor { get; set; }

      [Column("QUANTIDADE")]
      public int? Quantidade { get; set; }

      [Column("TAXA")]
      public double? Taxa { get; set; }

      [Column("ICMS")]
      public double? Icms { get; set; }

      [MaxLength(30), Column("VENDEDOR")]
      public string Vendedor { get; set; }

      [MaxLength(255), Column("CONDICAO_PAGAMENTO")]
      public string CondicaoPagamento { get; set; }

      [MaxLength(100), Column("PRAZO")]
      public string Prazo { get; set; }

      [MaxLength(300), Column("OBSERVACOES")]
      public string Observacoes { get; set; }

      [Column("EMPRESA")]
      public int? Empresa { get; set; }

      [Column("REVENDA")]
      public int? Revenda { get; set; }

      [Column("CONTATO")]
      public long? Contato { get; set; }

      [Column("USUARIO")]
      public int? Usuario { get; set; }
   }
}
