/*
 * Declares VerificaKm, a bool check over company, revenda, contact, the Kilometragem and nroVirada
 * strings and chassis; its DbTransaction defaults to null.
 */
namespace MelveLin.Oficina.Modulo.Checklist;

using MelveLin.DTO.Models.Oficina.Checklist;

public interface IAberturaOSModulo
{
    bool VerificaKm(int empresa, int revenda, long contato, string Kilometragem, string nroVirada, string chassi, System.Data.Common.DbTransaction conexao = null);
}
