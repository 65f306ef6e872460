/*
 * Carries records keyed by invoice number and series in two shapes: a list row with a sent flag,
 * and a detail record whose address and birth date are built from raw columns. The raw columns are
 * JsonIgnore, so JSON output carries only the derived values.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.DRARORO
{
    public class FabricaDRARORORegistroIVVModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public string? TipoTransacao { get; set; }
        public int Contador { get; set; }
        public long Contato { get; set; }
        public DateTime DataVenda { get; set; }
        public int Cliente { get; set; }
        public string? NomeCliente { get; set; }
        public string? Placa { get; set; }
        public string? Chassi { get; set; }
        [JsonIgnore]
        public char? DRARORO_IVV_ENVIADO { get; set; }
        /// <summary>
        /// True only when the raw column holds the character 'S'; null or any other character reads
        /// as not sent.
        /// </summary>
        public bool Enviado { get => DRARORO_IVV_ENVIADO == 'S'; }
    }

    public class FabricaDRARORORegistroIVVDadosModel
    {
        public int NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public DateTime DataVenda { get; set; }
        public string? TipoTransacao { get; set; }
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public string? NumeroMotor { get; set; }
        public string? DescricaoModelo { get; set; }
        public string? NomeCliente { get; set; }
        public string? CpfCnpj { get; set; }
        [JsonIgnore]
        public DateTime DATA { get; set; }
        /// <summary>
        /// Formats DATA on each read, so an unset DATA gives DateTime.MinValue formatted. The '/'
        /// in the pattern is replaced by the current culture's date separator.
        /// </summary>
        public string DataNascimento { get => DATA.ToString("dd/MM/yyyy"); }
        [JsonIgnore]
        public string DES_TIPOVIA { get; set; }
        [JsonIgnore]
        public string LOGRADOURO_ENTREGA { get; set; }
        [JsonIgnore]
        public string BAIRRO_ENTREGA { get; set; }
        public string Endereco { 
            // Joins the road type and street, then a comma, then the district, adding each part
            // only when present. RUA, A and Centro give "RUA A, Centro", Centro alone gives
            // "Centro", and two nulls give an empty string.
            get => $"{(LOGRADOURO_ENTREGA != null ? DES_TIPOVIA + " " + LOGRADOURO_ENTREGA : "")}" +
                    $"{(LOGRADOURO_ENTREGA != null && BAIRRO_ENTREGA != null ? ", " : "")}" +
                    $"{BAIRRO_ENTREGA}"; 
        }
        public string? CEP { get; set; }
        public string? Cidade { get; set; }
        public string? UF { get; set; }
        public string? DddTelefone { get; set; }
        public string? Telefone { get; set; }
        public string? DddCelular { get; set; }
        public string? Celular { get; set; }
        public string? Email { get; set; }
        public long? IdAssinaturaCliente { get; set; }
        public string? AssinaturaCliente { get; set; }
        public long? IdAssinaturaRevenda { get; set; }
        public string? AssinaturaRevenda { get; set; }
    }
}
