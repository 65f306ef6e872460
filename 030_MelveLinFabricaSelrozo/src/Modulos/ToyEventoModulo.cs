/*
 * Records a D-Check event for a contact in TOY_EVENTOS_DCHECK, but only when three conditions
 * hold: the dealer's brand is "TOYO", its TOY_PARAMETRO row has INTEGRA_DCHECK = 'S', and no
 * matching event exists yet. Empresa and Revenda on the instance scope every query. They must be
 * set, through a constructor or the four-argument overload, before calling.
 */
using System.Data;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyEventoModulo : BaseModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public ToyEventoModulo() : this(null) { }

        public ToyEventoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public ToyEventoModulo(int empresa, int revenda)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
        }

        public ToyEventoModulo(int empresa, int revenda, IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
        }


        #region DCHECK VEICULOS NOVOS

        /// <summary>
        /// Does nothing and reports nothing when any of the conditions fails. The optional
        /// transaction is passed to the flag read and to the insert.
        /// </summary>
        public void InserirToyEventoDCheck(long Contato, string Evento, IDbTransaction transaction = null)
        {
            GerRevendaModulo ger = new GerRevendaModulo(Empresa, Revenda);

            if (ger.Marca == "TOYO")
            {
                string integrar = DbContext.ObterScalar<string>("select INTEGRA_DCHECK from TOY_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda ", new { Empresa, Revenda }, transaction);

                if (integrar == "S")
                {

                    // A non-null ID means this contact and event are already recorded for the
                    // dealer, so a repeated call inserts nothing.
                    int? eventoDCheck = DbContext.ObterScalar<int?>("SELECT ID FROM TOY_EVENTOS_DCHECK WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND EVENTO = :Evento AND TIPO = ''", new { Empresa, Revenda, Contato, Evento });

                    if (eventoDCheck == null)
                    {
                        // The ID is the current maximum plus one, or 1 when the table is empty.
                        // The timestamp expression depends on the database: current_timestamp on
                        // SQL Server, otherwise SYSTIMESTAMP from DUAL. New rows start with status
                        // 'P', zero PARCELAS and VALOR, and the same TIPO that the duplicate check
                        // filters on.
                        string sql = $@" insert into TOY_EVENTOS_DCHECK(ID, 
                                                                EMPRESA,
                                                                REVENDA,
                                                                CONTATO,
                                                                EVENTO,
                                                                DTA_EVENTO,
                                                                STATUS,
                                                                PARCELAS,
                                                                TIPO,
                                                                VALOR
                                                               )
                                                        values (coalesce((select max(ID)+1 from TOY_EVENTOS_DCHECK),1),
                                                                :Empresa,
                                                                :Revenda,
                                                                :Contato,
                                                                :Evento,
                                                                {(Conexao.BancoDados() == "SQLSERVER" ? "current_timestamp" : "(SELECT SYSTIMESTAMP FROM DUAL)")},
                                                                'P',
                                                                0,
                                                                '',
                                                                0
                                                               )";

                        DbContext.Execute(sql, new { Empresa, Revenda, Contato, Evento }, transaction);
                    }   
                }
            }
        }


        /// <summary>
        /// Overwrites the instance's Empresa and Revenda before delegating, so they keep the new
        /// values for later calls on the same object.
        /// </summary>
        public void InserirToyEventoDCheck(int empresa, int revenda, long contato, string evento, IDbTransaction transaction = null)
        {
            Empresa = empresa;
            Revenda = revenda;
            InserirToyEventoDCheck(contato, evento, transaction);
        }


        #endregion

    }
}
