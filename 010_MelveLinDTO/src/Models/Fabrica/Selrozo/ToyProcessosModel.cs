/*
 * Describes one record of a file exchange process for an empresa and revenda. Six properties
 * marked [Key] together identify it. The rest hold communication and processing status, a note, a
 * parent file name and a menu number, and a copy constructor clones a record.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class ToyProcessosModel
{
    [Key]
    public int empresa { get; set; }

    [Key]
    public int revenda { get; set; }

    [Key]
    [StringLength(100)]
    public string processo { get; set; }

    [Key]
    public DateTime dtaProcesso { get; set; }

    [Key]
    [StringLength(100)]
    public string nomeArquivo { get; set; }

    /// <summary>
    /// RegularExpressionAttribute turns the char into a one-character string and must match all of
    /// it. Only 'E' or 'R' pass, and the default '\0' fails.
    /// </summary>
    [Key]
    [RegularExpression("[ER]", ErrorMessage = "Apenas os caracteres E - Enviado ou R - Recebido são permitidos")]
    public char tipo { get; set; }

    [StringLength(100)]
    public string statusComunicacao { get; set; }

    [StringLength(100)]
    public string statusProcessamento { get; set; }

    public object observacao { get; set; }

    [StringLength(100)]
    public string nomeArquivoPai { get; set; }

    public int menu { get; set; }

    public ToyProcessosModel()
    {
    }

    /// <summary>
    /// observacao is an object, so the copy shares the same instance with the source. The other
    /// properties are values or strings.
    /// </summary>
    public ToyProcessosModel(ToyProcessosModel toyProcessos)
    {
        this.empresa = toyProcessos.empresa;
        this.revenda = toyProcessos.revenda;
        this.processo = toyProcessos.processo;
        this.dtaProcesso = toyProcessos.dtaProcesso;
        this.nomeArquivo = toyProcessos.nomeArquivo;
        this.tipo = toyProcessos.tipo;
        this.statusComunicacao = toyProcessos.statusComunicacao;
        this.statusProcessamento = toyProcessos.statusProcessamento;
        this.observacao = toyProcessos.observacao;
        this.nomeArquivoPai = toyProcessos.nomeArquivoPai;
        this.menu = toyProcessos.menu;
    }
}
