/*
 * Supports a spreadsheet contact import. ImpDealerPrimeRennotiaRequest carries the uploaded file
 * and the ids used to classify the contacts it creates. DealerPrimeRennotiaXlsx holds one row of
 * the sheet. It can tell whether the row is blank, and it turns itself into an
 * ImpDealerPrimeRennotiaResponse. While doing that it fills in a default date and comment and
 * trims long comments. The two public ObterProcessamento overloads differ only in whether the
 * client and contact ids are known. Both go through the same private method.
 */
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class ImpDealerPrimeRennotiaRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public int Vendedor { get; set; }
    public int Departamento { get; set; }
    public long TipoContato { get; set; }
    public long SubTipoContato { get; set; }
    public int FormaContato { get; set; }
    public int OrigemTrafego { get; set; }
    public string NomeArquivo { get; set; }
    public IFormFile Arquivo { get; set; }
}

public class ImpDealerPrimeRennotiaResponse
{
    public string ClienteNome { get; set; }
    public int Usuario { get; set; }
    /// <summary>
    /// ObterProcessamentoInterno never sets this, so a caller must set it to true after a row
    /// succeeds.
    /// </summary>
    public bool Sucesso { get; set; } = false;
    public int? ClienteId { get; set; }
    public long? Contato { get; set; }
    public string Descricao { get; set; }
    public DateTime? DataContato { get; set; }
}

public class DealerPrimeRennotiaXlsx
{
    public string Dealer { get; set; }
    public long? Codigo { get; set; }
    public string UnidadeDeNegocio { get; set; }
    public DateTime? DataHora { get; set; }
    public string RealizadoPor { get; set; }
    public string ResponsavelOportunidade { get; set; }
    public string Tipo { get; set; }
    public string Cliente { get; set; }
    public string Temperatura { get; set; }
    public string Comentario { get; set; }
    public string VendaPerdida { get; set; }

    /// <summary>
    /// The nine text fields are joined together, and null ones add nothing. A row counts as blank
    /// only if that joined text is empty or whitespace and both DataHora and Codigo are unset. For
    /// example, Dealer " " with everything else null is blank.
    /// </summary>
    public bool LinhaEmBranco() =>
        String.IsNullOrWhiteSpace(
            $@"{Dealer}{UnidadeDeNegocio}{RealizadoPor}{ResponsavelOportunidade}{Tipo}{Cliente}{Temperatura}{Comentario}{VendaPerdida}")
        && !DataHora.HasValue
        && !Codigo.HasValue;

    public ImpDealerPrimeRennotiaResponse ObterProcessamento(int usuario) =>
        ObterProcessamentoInterno(usuario);

    public ImpDealerPrimeRennotiaResponse ObterProcessamento(int usuario, int cliente, long contato) =>
        ObterProcessamentoInterno(usuario, cliente, contato);

    /// <summary>
    /// This mutates the row itself. DataHora and Comentario keep their defaulted or truncated
    /// values, so a second call sees those and not the values read from the sheet.
    /// </summary>
    private ImpDealerPrimeRennotiaResponse ObterProcessamentoInterno(int usuario, int? cliente = null, long? contato = null)
    {
        // DateTime.MinValue is treated the same as a missing date and replaced by the local
        // current time.
        if (!DataHora.HasValue || DataHora == DateTime.MinValue)
            DataHora = DateTime.Now;

        // A blank comment gets a fixed text, and one longer than 2000 characters keeps only its
        // first 2000. For example, 2500 characters become 2000.
        if (String.IsNullOrWhiteSpace(Comentario))
            Comentario = "Arquivo Dealer Prime";
        else if (Comentario.Length > 2000)
            Comentario = Comentario[..2000];

        return new ImpDealerPrimeRennotiaResponse
        {
            ClienteNome = Cliente,
            DataContato = DataHora,
            Descricao = Comentario,
            Contato = contato,
            ClienteId = cliente,
            Usuario = usuario,
        };
    }
}
