/*
 * Reads and changes entries in CTB_LANCAMENTO. It checks whether entries exist or are conciliated
 * for a document and operation, sums values per document, inserts an entry, and relinks or deletes
 * entries. LCO_ORIGEM links an entry to another entry's LANCAMENTO with the same EMPRESA, REVENDA
 * and ANO_MES; AlteraCTBLancamento and AjustaLcoOrigemRecebimentoRenegociacao follow that link.
 * Several methods take a complemento SQL fragment. It is appended to a where clause that already
 * filters by EMPRESA, REVENDA_OPERACAO and a TIPO_LCO exclusion, and operacao is bound so the
 * fragment can use it. Writes accept an optional transaction so they can join the caller's unit of
 * work.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Contabilidade.Modulo;

public class CtbLancamentoModulo : BaseModulo
{
    /// <summary>
    /// Filters on REVENDA, not REVENDA_OPERACAO, and is true when the count is above zero.
    /// </summary>
    public bool ExisteDocumentoCtbLancamento(int empresa, int revenda, long? operacao, long numeroNotaFiscal)
    {
        string select = @"select count(Documento) TOT 
                  from ctb_lancamento 
                  where  EMPRESA = :empresa
                  and    REVENDA = :revenda
                  and    OPERACAO = :operacao
                  and    Documento = :numeroNotaFiscal ";

        return DbContext.ExecuteScalar<long>(select, new { empresa, revenda, operacao, numeroNotaFiscal }) > 0;
    }

    /// <summary>
    /// Filters on revenda_operacao and returns one summed value per document, operation and
    /// natureza, e.g. two entries of 100 and 50 with the same three values give one row with Valor
    /// 150.
    /// </summary>
    public List<SomaLancamentoModel> SomaLancamento(int empresa, int revenda, int anoMes, string conta)
    {
        var select = @"select sum(val_lancamento) Valor, Documento, Operacao, Natureza 
                  from ctb_lancamento 
                  where empresa = :empresa
                  and   revenda_operacao = :revenda
                  and   ano_mes = :anoMes
                  and   conta = :conta
                  group by Documento, Operacao, Natureza
                  order by Documento, Operacao, Natureza ";

        return DbContext.ObterLista<SomaLancamentoModel>(select, new { empresa, revenda, anoMes, conta });
    }

    /// <summary>
    /// The column list is fixed at 20 columns, but the values list is built piece by piece. Each
    /// conditional branch must add exactly one value so every value stays aligned with its column.
    /// REVENDA_OPERACAO receives the same :revenda value as REVENDA, and LCO_OK is always 'N'.
    /// </summary>
    public void InsereCtbLancamento(int empresa, int revenda, int original, string origem, string tipoLancamento,
        int anoMes, int lancamento, int usuario, string conta, string historicoPadrao, int dia, string natureza,
        double valor, string origemLancamento, string historicoComplementar, int documento, int operacao,
        string identificador, string cliente, IDbTransaction? transaction = null)
    {
        var insert = @"insert into CTB_LANCAMENTO
                                     (EMPRESA, REVENDA, ANO_MES, LANCAMENTO, LCO_ORIGEM, USUARIO, CONTA, HISTORICO_PADRAO, DIA, NATUREZA,
                                      VAL_LANCAMENTO, ORIGEM, HIS_COMPLEMENTAR, DOCUMENTO, LCO_OK, OPERACAO, REVENDA_OPERACAO, IDENTIFICADOR, TIPO_LCO, CLIENTE)
                                     values
                                     (:empresa, :revenda, :anoMes, :lancamento";

        // An original of 0 means no origin entry, so LCO_ORIGEM is stored as NULL; original is
        // still bound either way.
        if (original == 0)
        { insert += ", NULL "; }
        else
        { insert += ", :original "; }

        insert += ", :usuario, :conta, :historicoPadrao, :dia, :natureza, :valLancamento, :origemLancamento, :historicoComplementar, :documento, 'N' ";

        // The origem argument only decides whether OPERACAO is stored: for "I" or "C" it is NULL.
        // The ORIGEM column itself receives origemLancamento.
        if (origem == "I" || origem == "C")
        { insert += ", null "; }
        else
        { insert += ", :operacao "; }

        insert += ", :revenda, :identificador ";

        // A null or empty tipoLancamento stores NULL in TIPO_LCO.
        if (string.IsNullOrEmpty(tipoLancamento))
        { insert += " ,null "; }
        else
        { insert += " , :tipoLancamento "; }

        insert += " , :cliente)";

        DbContext.Execute(insert,
            new
            {
                empresa,
                revenda,
                anoMes,
                lancamento,
                original,
                usuario,
                conta,
                historicoPadrao,
                dia = dia.ToString(),
                natureza,
                valLancamento = string.Format("{0:#########0.00}", valor).Replace(",", "."),
                origemLancamento,
                historicoComplementar,
                documento,
                operacao,
                identificador,
                tipoLancamento,
                cliente
            }, transaction
        );
    }

    /// <summary>
    /// Only affects entries that have LCO_ORIGEM set and OPERACAO still null. Such an entry
    /// receives this operation and revenda when the entry it points to belongs to that company,
    /// REVENDA_OPERACAO and operation, has ORIGEM other than 'I', and has a TIPO_LCO other than BL
    /// or RL. Linked entries thus take on their origin entry's operation.
    /// </summary>
    public void AlteraCTBLancamento(int empresa, int revenda, int operacao, IDbTransaction? transaction = null)
    {
        var update = @"UPDATE CTB_LANCAMENTO
                                            set REVENDA_OPERACAO = :codRevenda,
                                                OPERACAO = :operacao
                                          where exists (select C1.EMPRESA from CTB_LANCAMENTO C1
                                                         where C1.EMPRESA = :codEmpresa
                                                           and C1.REVENDA_OPERACAO = :codRevenda
                                                           and (coalesce(C1.TIPO_LCO, 'AA') NOT IN ('BL', 'RL'))
                                                           and C1.ORIGEM <> 'I'
                                                           and C1.OPERACAO = :operacao
                                                           and CTB_LANCAMENTO.EMPRESA = C1.EMPRESA
                                                           and CTB_LANCAMENTO.REVENDA = C1.REVENDA
                                                           and CTB_LANCAMENTO.ANO_MES = C1.ANO_MES
                                                           and CTB_LANCAMENTO.LCO_ORIGEM = C1.LANCAMENTO)
                                            and OPERACAO is null
                                            and LCO_ORIGEM is not null";

        DbContext.Execute(update,
            new { codRevenda = revenda, operacao, codEmpresa = empresa }, transaction
        );
    }

    /// <summary>
    /// Returns ANO_MES and DIA as one AnoMesAux. The complemento fragment is appended last and may
    /// use :operacao.
    /// </summary>
    public AnoMesAux RetornaAnoMesDia(int empresa, int revenda, string tipoAux, int operacao, string complemento,
        bool usaConciliado = false)
    {
        var select = @"SELECT ANO_MES AnoMes,
                                                        DIA Dia
                                                    from CTB_LANCAMENTO
                                                    where EMPRESA = :empresa
                                                    and REVENDA_OPERACAO = :revenda";
        if (usaConciliado)
        {
            select = select + " and CONCILIADO = 'S' ";
        }

        // :tipoAux is a single bound value, so NOT IN compares against one string. The IS NULL
        // branch keeps untyped entries, which NOT IN alone would drop.
        select = select + @" and (TIPO_LCO NOT IN (:tipoAux)
                           or TIPO_LCO is null)
                       " + complemento;

        return DbContext.Obter<AnoMesAux>(select, new { empresa, revenda, tipoAux, operacao });
    }

    /// <summary>
    /// Finds entries whose LCO_ORIGEM points to an entry of this document and operation whose
    /// ORIGEM is not 'I'. Matches must have a TIPO_LCO other than 'RL' and a HIS_COMPLEMENTAR
    /// containing "Recebimento Titulo". The one with the lowest LANCAMENTO becomes the new origin,
    /// and every other match is relinked to it. E.g. with matches 101, 105 and 107, entry 101 gets
    /// a NULL LCO_ORIGEM, and 105 and 107 get 101.
    /// </summary>
    public void
        AjustaLcoOrigemRecebimentoRenegociacao(int Empresa, int Revenda, string Tipo, int Operacao, int Documento,
            IDbTransaction? transaction = null)
    {
        var listaCtbLancamento = new List<CtbLancamentoModel>();

        var selectCtbLancamento =
            @"SELECT EMPRESA Empresa, REVENDA Revenda, LANCAMENTO Lancamento, LCO_ORIGEM LcoOrigem, USUARIO Usuario, CONTA Conta, 
                                   NATUREZA Natureza, OPERACAO Operacao, VAL_LANCAMENTO ValLancamento, 
                                   CLIENTE Cliente, ANO_MES AnoMes FROM CTB_LANCAMENTO
                            WHERE EXISTS (
                                SELECT 1
                                FROM ctb_lancamento CTB
                                WHERE CTB.empresa = CTB_LANCAMENTO.empresa  
                                  AND CTB.revenda = CTB_LANCAMENTO.revenda
                                  AND CTB.ano_mes = CTB_LANCAMENTO.ano_mes
                                  AND CTB.lancamento = CTB_LANCAMENTO.lco_origem
                                  AND CTB.empresa = :Empresa
                                  AND CTB.revenda_operacao = :Revenda
                                  AND CTB.origem <> 'I'
                                  AND CTB.operacao = :Operacao
                                  AND CTB.DOCUMENTO = :Documento
                            )
                            AND (tipo_lco NOT IN ('RL')
                                OR tipo_lco IS NULL)
                               AND HIS_COMPLEMENTAR LIKE ('%Recebimento Titulo%')
                                ORDER BY CTB_LANCAMENTO.LANCAMENTO";
        listaCtbLancamento = DbContext
            .ObterLista<CtbLancamentoModel>(selectCtbLancamento,
                new { Empresa, Revenda, Tipo, Operacao, Documento },
                transaction);

        // Nothing changes when no entry matches.
        if (listaCtbLancamento.Count > 0)
        {
            int lancamentoGerado;


            var empresa = listaCtbLancamento[0].Empresa;
            var revenda = listaCtbLancamento[0].Revenda;
            var anoMes = listaCtbLancamento[0].AnoMes;
            var lancamento = listaCtbLancamento[0].Lancamento;
            // default for int? is null, so this clears the first entry's link.
            AlteraCtbLancamentoOrigem(empresa, revenda, anoMes, lancamento, default, transaction);
            lancamentoGerado = listaCtbLancamento[0].Lancamento;
            // Removed so the loop relinks only the remaining entries.
            listaCtbLancamento.Remove(listaCtbLancamento[0]);

            foreach (var ctbLancamento in listaCtbLancamento)
            {
                AlteraCtbLancamentoOrigem(ctbLancamento.Empresa, ctbLancamento.Revenda, ctbLancamento.AnoMes,
                    ctbLancamento.Lancamento, lancamentoGerado, transaction);
            }
        }
    }

    /// <summary>
    /// Returns normally when no matching entry has CONCILIADO = 'S'. Otherwise it throws a
    /// BeltaroException with code 412 naming the document. It runs outside any transaction.
    /// </summary>
    public void VerificaConciliado(int Empresa, int Revenda, long Documento, int Operacao, string TipoLcto)
    {
        var selectConciliado =
            "SELECT COUNT(*) FROM ctb_lancamento " +
            "WHERE CONCILIADO  = 'S' AND OPERACAO = :Operacao AND EMPRESA = :Empresa " +
            "AND REVENDA_OPERACAO = :Revenda AND documento = :Documento " +
            "AND (TIPO_LCO NOT IN (:TipoLcto) OR TIPO_LCO IS NULL)";
        var totConciliado = DbContext
            .ObterScalar<long>(selectConciliado,
                new { Empresa, Revenda, Documento, Operacao, TipoLcto });
        if (totConciliado > 0)
        {
            throw new BeltaroException($"Lançamento para a operação já foi conciliado. Titulo {Documento}", null, 412, "");
        }
    }

    /// <summary>
    /// Uses the same filter as RetornaAnoMesDia, including the appended complemento, but returns
    /// every matching entry with its key, account and natureza.
    /// </summary>
    public List<DadosCTBLancamentoAux>
        ObtemListaCtbLancamento(int empresa, int revenda, string tipoAux, int operacao, string complemento)
    {
        var select =
            @"SELECT EMPRESA Empresa,
                                                                            REVENDA Revenda,
                                                                            ANO_MES AnoMes,
                                                                            LANCAMENTO Lancamento,
                                                                            CONTA Conta,
                                                                            NATUREZA Natureza
                                                                        from CTB_LANCAMENTO
                                                                        where EMPRESA = :empresa
                                                                        and REVENDA_OPERACAO = :revenda
                                                                        and (TIPO_LCO NOT in (:tipoAux)
                                                                            or TIPO_LCO is NULL)
                                                                            " + complemento;

        return DbContext.ObterLista<DadosCTBLancamentoAux>(select,
            new { empresa, revenda, tipoAux, operacao });
    }

    /// <summary>
    /// Targets one entry by its full key; leaving LcoOrigem at its default clears the link.
    /// </summary>
    public void AlteraCtbLancamentoOrigem(int empresa, int revenda, int anoMes, int lancamento,
        int? LcoOrigem = default, IDbTransaction? transaction = null)
    {
        var update = @"update CTB_LANCAMENTO set LCO_ORIGEM = :LcoOrigem
                                                    where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and ANO_MES = :AnoMes
                                                    and LANCAMENTO = :lancamento";
        DbContext.Execute(update,
            new { empresa, revenda, anoMes, lancamento, LcoOrigem }, transaction);
    }

    /// <summary>
    /// Clears LCO_ORIGEM on every entry matching the filter plus complemento. An empty complemento
    /// clears it for all entries of that company and REVENDA_OPERACAO whose TIPO_LCO differs from
    /// tipo or is null.
    /// </summary>
    public void AlteraCtbLancamentoOrigem(int empresa, int revenda, string tipo, int operacao, string complemento,
        IDbTransaction? transaction = null)
    {
        var update = @"update CTB_LANCAMENTO set LCO_ORIGEM = NULL
                                                    where EMPRESA = :empresa
                                                    and REVENDA_OPERACAO = :revenda
                                                    and (TIPO_LCO NOT IN (:tipo)
                                                    or TIPO_LCO is NULL)
                                                    " + complemento;
        DbContext.Execute(update,
            new { empresa, revenda, tipo, operacao }, transaction
        );
    }

    /// <summary>
    /// Deletes with the same filter as the overload above. An empty complemento therefore removes
    /// every entry of that company and REVENDA_OPERACAO whose TIPO_LCO differs from tipo or is
    /// null.
    /// </summary>
    public void DeletaCtbLancamento(int empresa, int revenda, string tipo, int operacao, string complemento,
        IDbTransaction? transaction = null)
    {
        var delete = @"delete CTB_LANCAMENTO
                                                    where EMPRESA = :empresa
                                                    and REVENDA_OPERACAO = :revenda
                                                    and (TIPO_LCO NOT IN (:tipo)
                                                    or TIPO_LCO is NULL)
                                                    " + complemento;
        DbContext.Execute(delete,
            new { empresa, revenda, tipo, operacao }, transaction
        );
    }
}
