/*
 * Plain carrier for transfer-entry settings: an optional department number, a nullable
 * single-character blocking flag and a transaction type string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecParametroTransferenciaModel
{
    public int? DepartamentoNFEntTransferencia { get; set; }
    public char? BloquearNFEntradaTransferencia { get; set; }
    public string TipoTransacaoEntTransferencia { get; set; }
}
