/*
 * Holds an authorization request over IdentificadorBaseAtendimentoModel: function, contact, total,
 * an optional approver and an approval code; UsuarioAprovador is virtual, so subclasses may
 * override it.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class SolicitaAutorizacaoModel : IdentificadorBaseAtendimentoModel
{
    public int Funcao { get; set; }
    public long Contato { get; set; }
    public decimal ValorTotal { get; set; }
    public virtual int? UsuarioAprovador { get; set; }
    public long? CodigoAprovacao { get; set; }
}
