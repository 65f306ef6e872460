using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Keeps the review tables (OFI_CICLO_TAB_PERIODICOS: ID, DESCRICAO, REVISAO_RESETA_DATA) of the
    /// periodic services; their items are in OFI_CICLO_TAB_PERIODICOS_ITENS
    /// (OfiCicloTabPeriodicosItensModulo).
    /// </summary>
    public class OfiCicloTabPeriodicosModulo : BaseModulo
    {
        public OfiCicloTabPeriodicosModulo() : this(null) { }

        public OfiCicloTabPeriodicosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<OfiCicloTabPeriodicosModel> GetCicloTabPeriodicos()
        {
            string commandSql = @"select   ID as Id,
                                    DESCRICAO as Descricao,
                                    REVISAO_RESETA_DATA as RevisaoResetaData
                                    from OFI_CICLO_TAB_PERIODICOS order by ID";

            return DbContext.ObterLista<OfiCicloTabPeriodicosModel>(commandSql);
        }

        /// <summary>
        /// The new Id is max(ID)+1, as in the other tables of the periodic services.
        /// </summary>
        public void PostTabelaRevisao(OfiCicloTabPeriodicosModel tabelaRevisao)
        {
            string commandSql = @"select coalesce(max(ID),0) + 1 ID from OFI_CICLO_TAB_PERIODICOS";
            tabelaRevisao.Id = DbContext.ExecuteScalar<int>(commandSql);

            commandSql = @"insert into OFI_CICLO_TAB_PERIODICOS (ID, DESCRICAO, REVISAO_RESETA_DATA) values
                                                        (:Id, :Descricao, :RevisaoResetaData)";

            DbContext.Execute(commandSql, new { tabelaRevisao.Id, tabelaRevisao.Descricao, tabelaRevisao.RevisaoResetaData });
        }

        public void PutTabelaRevisao(OfiCicloTabPeriodicosModel tabelaRevisao)
        {
            string commandSql = @"update OFI_CICLO_TAB_PERIODICOS set DESCRICAO = :Descricao,
                                                        REVISAO_RESETA_DATA = :RevisaoResetaData
                                                  where ID = :Id";

            DbContext.Execute(commandSql, new { tabelaRevisao.Descricao, tabelaRevisao.RevisaoResetaData, tabelaRevisao.Id });
        }

        /// <summary>
        /// Removes only the table row; its items in OFI_CICLO_TAB_PERIODICOS_ITENS are not touched here.
        /// </summary>
        public void DeleteTabelaRevisao(int id)
        {
            string commandSql = @"delete from OFI_CICLO_TAB_PERIODICOS where ID = :Id";

            DbContext.Execute(commandSql, new { Id = id });
        }

        /// <summary>
        /// True when the review table with this Id exists.
        /// </summary>
        public bool VerificaBanco(int id)
        {
            string commandSql = @"select count(*) from OFI_CICLO_TAB_PERIODICOS where ID = :Id";

            return DbContext.ExecuteScalar<int>(commandSql, new { Id = id }) > 0;
        }
    }
}
