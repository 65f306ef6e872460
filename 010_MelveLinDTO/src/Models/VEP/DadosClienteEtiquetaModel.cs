/*
 * Flat record of one contact for a label: client name, person type and address, seller, carrier
 * and plate, volume, required, returned and checked quantities, and a dispatch flag.
 */
using System;

namespace MelveLin.DTO.Models.VEP;

public class DadosClienteEtiquetaModel
{
    public long Contato { get; set; }
    public int Cliente { get; set; }
    public DateTime DataContato { get; set; }
    public string NomeCliente { get; set; }
    public char CliFisJur { get; set; }
    public string Endereco { get; set; }
    public string Bairro { get; set; }
    public string CEP { get; set; }
    public string Municipio { get; set; }
    public string UF { get; set; }
    public string VendedorNome { get; set; }
    public int Transportador { get; set; }
    public string PlacaTransportador { get; set; }
    public long Volume { get; set; }
    /// <summary>
    /// Only QuantidadeVolume is nullable; the other numeric and char fields read as zero or '\0'
    /// when never set.
    /// </summary>
    public decimal? QuantidadeVolume { get; set; }
    public string NomeTransportador { get; set; }
    public int QuantidadeRequerida { get; set; }
    public int QuantidadeDevolvida { get; set; }
    public int ConferidoRequerida { get; set; }
    public int ConferidoDevolvida { get; set; }
    public char LiberadoExpedicao { get; set; }
}
