/*
 * Counts, for one empresa and revenda, the contacts that fall into four groups and returns the
 * counts in one SomaContatosModel. SumarizaContatos looks up the user's status once and passes it
 * to the three query builders that use it. Each group then runs as its own scalar COUNT through
 * DbContext. The agenda, in-progress and expedition queries share the same joins and base filters.
 * They differ only in how they test the contact's pec_peca_balcao and FAT_EXPEDICAO rows. The
 * carteira count reuses SQL built by ContatosCarteiraClientesModulo.
 */
using MelveLin.Application.VEP.Modulo.Contatos;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.VEP.Modulo.Contatos;

public class SomaContatosModulo : BaseModulo
{
    /// <summary>
    /// The four counts are independent, so among contacts that pass the shared filters a contact
    /// can appear in more than one group or in none. Example: a contact whose only balcao row has
    /// motivo null and romaneio set, and that has a matching FAT_EXPEDICAO row, is counted in both
    /// QuantidadesEmAndamento and QuantidadesExpedicao. A contact with no balcao row at all counts
    /// only toward QuantidadesAgenda.
    /// </summary>
    public SomaContatosModel SumarizaContatos(int empresa, int revenda, int usuario)
    {
        // The status is read once and reused. Only the exact value "U" narrows the three queries
        // below; any other value, including null, counts every matching contact of the empresa and
        // revenda.
        string statusUsuario = GerUsuario.BuscaStatus(usuario);

        var model = new SomaContatosModel();
        model.QuantidadesEmAndamento = ObterQuantidadeEmAndamento(empresa, revenda, usuario, statusUsuario);
        model.QuantidadesExpedicao = ObterQuantidadeExpedicao(empresa, revenda, usuario, statusUsuario);
        model.QuantidadesAgenda = ObterQuantidadeAgenda(empresa, revenda, usuario, statusUsuario);
        // The carteira count takes no status, so the "U" narrowing used by the other three never
        // applies to it.
        model.QuantidadesCarteira = ObterQuantidadeCarteira(empresa, revenda, usuario);

        return model;
    }

    /// <summary>
    /// Builds the count by putting SELECT COUNT(*) in front of the text returned by
    /// ObterSqlCarteiraClientes, so that text has to start with its FROM clause. usuario is passed
    /// only to that builder; this query binds just empresa and revenda.
    /// </summary>
    private int ObterQuantidadeCarteira(int empresa, int revenda, int usuario)
    {
        var sql = "SELECT COUNT(*) ";
        sql += new ContatosCarteiraClientesModulo().ObterSqlCarteiraClientes(empresa, revenda, usuario);
        return DbContext.ObterScalar<int>(sql, new {
            empresa, revenda
        });
    }

    private int ObterQuantidadeAgenda(int empresa, int revenda, int usuario, string statusUsuario)
    {
        // Agenda count. Joins each contact to its forwarded user in GER_USUARIO, its customer and
        // its traffic origin; the two left joins keep contacts that have no FAT_PESSOA_FISICA or
        // CAC_AGENDA_PESQUISA row. Kept contacts have ORIGEM 'P', match the bound empresa and
        // revenda, have SITUACAO other than 'F', and have no pec_peca_balcao row whose
        // ATENDE_BALCAO equals the contact number. The "\n\t" pieces lay out the SQL text, and
        // they also separate tokens such as "from" and the table names, so removing them without
        // adding spaces would fuse keywords.
        string sql = "select count(*) QTD from" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "GER_USUARIO GUR," +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "CAC_ORIGEM_TRAFEGO COT," +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "FAT_CLIENTE CLI" +
                                "\n\t\t\t\t\t\t\t\t" +
                            "left join FAT_PESSOA_FISICA FPF on" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "(FPF.CLIENTE = CLI.CLIENTE) ," +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "CAC_CONTATO CAC" +
                                "\n\t\t\t\t\t\t\t\t" +
                            "left join CAC_AGENDA_PESQUISA CAP on" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "(CAP.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAP.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)" +
                                "\n\t\t\t\t\t\t\t\t" +
                            "where" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "CAC.USUARIO_ENCAMINHADO = GUR.USUARIO" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.CLIENTE = CLI.CLIENTE" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.EMPRESA = COT.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM = 'P'" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and (((CAC.EMPRESA = :empresa" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.REVENDA = :revenda)))" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and CAC.SITUACAO <> 'F'" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "and not exists(select PPB.ATENDE_BALCAO\t" +
                                "from" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "pec_peca_balcao ppb" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "WHERE" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "ppb.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.ATENDE_BALCAO = CAC.CONTATO)";

        // The clause is appended after the closing parenthesis of the not exists subquery, so it
        // becomes one more AND term of the outer WHERE. Its leading space keeps it apart from that
        // parenthesis.
        if (statusUsuario == "U") //Usuario Com Status = 'Usuario'
        {
            // A "U" user sees only contacts forwarded to them now, or contacts first forwarded to
            // them and marked RESGATE = 'S'. :usuario appears twice and both uses are filled from
            // the one usuario property.
            sql += " and ((CAC.USUARIO_ENCAMINHADO = :usuario) or (CAC.USUARIO_ENCAMINHADO_ORIGINAL = :usuario and CAC.RESGATE = 'S'))";
        }

        // Property names of the anonymous object must match the :empresa, :revenda and :usuario
        // markers. usuario is still passed when the status is not "U" and the SQL does not mention
        // it.
        return DbContext.ObterScalar<int>(sql, new
        {
            empresa,
            revenda,
            usuario,
        });
    }

    private int ObterQuantidadeEmAndamento(int empresa, int revenda, int usuario, string statusUsuario)
    {
        // In-progress count. Uses the same joins and base filters as the agenda count, but it
        // needs at least one pec_peca_balcao row for the contact and no such row with motivo set.
        // The left join to FAT_EXPEDICAO inside the not exists keeps every balcao row, so that
        // test turns on motivo alone. Example: a contact whose two balcao rows both have motivo
        // null is counted; if one of them has motivo set, the contact is left out.
        string sql = "select count(*) QTD from" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "GER_USUARIO GUR," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "CAC_ORIGEM_TRAFEGO COT," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "FAT_CLIENTE CLI" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "left join FAT_PESSOA_FISICA FPF on" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "(FPF.CLIENTE = CLI.CLIENTE) ," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "CAC_CONTATO CAC" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "left join CAC_AGENDA_PESQUISA CAP on" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "(CAP.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAP.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "where" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "CAC.USUARIO_ENCAMINHADO = GUR.USUARIO" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.CLIENTE = CLI.CLIENTE" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.EMPRESA = COT.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM = 'P'" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and (((CAC.EMPRESA = :empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.REVENDA = :revenda)))" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.SITUACAO <> 'F'" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and not exists(select FE.CONTATO from pec_peca_balcao ppb" +
                            "\n\t\t\t\t\t\t\t\t\t\t" +
                            "left join FAT_EXPEDICAO FE on" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "(ppb.empresa = fe.empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.revenda = fe.revenda" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.atende_balcao = fe.contato)" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "WHERE" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "ppb.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.atende_balcao = CAC.CONTATO" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and (ppb.motivo is not null))" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and exists(select CAC.CONTATO from pec_peca_balcao ppb WHERE" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "ppb.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.atende_balcao = CAC.CONTATO)";

        // This is the same "U" narrowing as in the agenda count, appended after the final exists
        // subquery as the last AND term.
        if (statusUsuario == "U") //Usuario Com Status = 'Usuario'
        {
            sql += " and ((CAC.USUARIO_ENCAMINHADO = :usuario) or (CAC.USUARIO_ENCAMINHADO_ORIGINAL = :usuario and CAC.RESGATE = 'S'))";
        }

        return DbContext.ObterScalar<int>(sql, new
        {
            empresa,
            revenda,
            usuario,
        });
    }

    private int ObterQuantidadeExpedicao(int empresa, int revenda, int usuario, string statusUsuario)
    {
        // Expedition count. Needs a pec_peca_balcao row for the contact that has a matching
        // FAT_EXPEDICAO row through the inner join, and either motivo or romaneio set. The left
        // join to the derived table expt neither filters nor duplicates contacts. Grouping by
        // empresa, revenda and atende_balcao yields at most one expt row per contact, and no expt
        // column is tested later. Example: a balcao row with romaneio set and motivo null, plus an
        // expedition row, counts here; with both null it does not, even when an expedition row
        // exists.
        string sql =
                "select count(*) QTD from" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "GER_USUARIO GUR," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "CAC_ORIGEM_TRAFEGO COT," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "FAT_CLIENTE CLI" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "left join FAT_PESSOA_FISICA FPF on" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "(FPF.CLIENTE = CLI.CLIENTE) ," +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "CAC_CONTATO CAC" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "left join CAC_AGENDA_PESQUISA CAP on" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "(CAP.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAP.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "left join (select ppb.atende_balcao, ppb.empresa, ppb.revenda from" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "pec_peca_balcao ppb" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "left join FAT_EXPEDICAO FE on" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "(ppb.empresa = fe.empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.revenda = fe.revenda" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.atende_balcao = fe.contato)" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "where (ppb.motivo is not null )" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "group by ppb.empresa, ppb.revenda, ppb.atende_balcao) expt on" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "(expt.empresa = cac.empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and expt.revenda = cac.revenda" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and expt.atende_balcao = cac.contato)" +
                                "\n\t\t\t\t\t\t\t\t\t" +
                            "where CAC.USUARIO_ENCAMINHADO = GUR.USUARIO" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.CLIENTE = CLI.CLIENTE" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.EMPRESA = COT.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.ORIGEM = 'P'" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and (((CAC.EMPRESA = :empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.REVENDA = :revenda)))" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and CAC.SITUACAO <> 'F'" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "and exists (select FE.CONTATO from pec_peca_balcao ppb" +
                            "\n\t\t\t\t\t\t\t\t\t\t" +
                            "inner join FAT_EXPEDICAO FE on" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "(ppb.empresa = fe.empresa" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.revenda = fe.revenda" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and ppb.atende_balcao = fe.contato)" +
                                "\n\t\t\t\t\t\t\t\t\t\t" +
                            "WHERE" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "ppb.EMPRESA = CAC.EMPRESA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.REVENDA = CAC.REVENDA" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "AND ppb.atende_balcao = CAC.CONTATO" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "and (ppb.motivo is not null" +
                                "\n\t\t\t\t\t\t\t\t\t\t\t" +
                            "or ppb.romaneio is not null))";

        // As in the other two status-dependent counts, the narrowing lands after the closing
        // parenthesis of the exists subquery and needs its leading space.
        if (statusUsuario == "U") //Usuario Com Status = 'Usuario'
        {
            sql += " and ((CAC.USUARIO_ENCAMINHADO = :usuario) or (CAC.USUARIO_ENCAMINHADO_ORIGINAL = :usuario and CAC.RESGATE = 'S'))";
        }

        // ObterScalar<int> reads the single COUNT(*) value. empresa and revenda are always bound,
        // and usuario only matters when the "U" clause was appended.
        return DbContext.ObterScalar<int>(sql, new
        {
            empresa,
            revenda,
            usuario,
        });
    }
}
