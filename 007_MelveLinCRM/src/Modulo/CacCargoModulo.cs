/*
 * Maintains job roles in CAC_CARGO per company: listing, lookup, insert, update and guarded
 * delete, plus a fixed list of level options and a visibility flag. Inserts and the flag both look
 * up the dealer's brand through GerRevendaModulo and CNPMarcas. The CodigoH3s field and its level
 * rule apply only for brand code 'HOND'. Before deleting, the module checks two kinds of
 * dependants: billing approval policies, and other roles that name this one as substitute. Writes
 * return Portuguese status messages, and update and delete wrap database errors in
 * BeltaroException.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Data;
using System;
using MelveLin.Faturamento.Modulos;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class CacCargoModulo : BaseModulo
    {
        #region Construtor
        public CacCargoModulo() : this(null) { }

        public CacCargoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        public List<CacCargoModel> ObterListaCacCargo(int empresa, IDbTransaction transaction = null)
        {
            var command = @" select EMPRESA Empresa,
						           CARGO Cargo,
						           DES_CARGO DesCargo,
						           NIVEL Nivel,
						           CODIGO_H3S CodigoH3s,
						           CARGO_SUBSTITUTO CargoSubstituto
						      from CAC_CARGO
						     where EMPRESA = :empresa
                          order by CARGO ";

            // Returns every role of the company ordered by role code; ExcluiRegistroCacCargo
            // reuses it to look for substitute references.
            return DbContext.ObterLista<CacCargoModel>(command, new { Empresa = empresa }, transaction);
        }

        public CacCargoModel ObterRegistroCacCargo(CacCargoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var command = @" select EMPRESA Empresa,
                                   CARGO Cargo,
                                   DES_CARGO DesCargo,
                                   NIVEL Nivel,
                                   CODIGO_H3S CodigoH3s,
                                   CARGO_SUBSTITUTO CargoSubstituto
                              from CAC_CARGO
                             where EMPRESA = :Empresa
                               and CARGO = :Cargo ";

            // Matches on both Empresa and Cargo taken from identificadorRegistro.
            return DbContext.Obter<CacCargoModel>(command, identificadorRegistro, transaction);
        }

        public string CriaRegistroCacCargo(CacCargoModel registro, IDbTransaction transaction = null)
        {
            // Loads the dealer from the record's company and dealer only to learn its brand; the
            // insert itself writes no dealer column.
            var comandoMarcaRevenda = new GerRevendaModulo(registro.Empresa, registro.Revenda);

            var command = @" insert INTO CAC_CARGO (EMPRESA,
                                                   CARGO,
                                                   DES_CARGO,
                                                   NIVEL,
                                                   CODIGO_H3S,
                                                   CARGO_SUBSTITUTO)
					                       values (:Empresa,
                                                   :Cargo,
                                                   :DesCargo,
                                                   :Nivel,
                                                   :CodigoH3s,
                                                   :CargoSubstituto) ";

            // For 'HOND' dealers, a CodigoH3s of 2 or 3 makes Nivel mandatory, and the insert is
            // refused before any SQL runs. For example, CodigoH3s = 3 with Nivel null throws,
            // while CodigoH3s = 1, or any other brand, passes with no level.
            if (CNPMarcas.VerificaMarca(comandoMarcaRevenda.Marca, "HOND"))
            {
                if (registro.CodigoH3s == 2 || registro.CodigoH3s == 3)
                {
                    if (registro.Nivel == null)
                    {
                        throw new BeltaroException("Obrigatório informar o(s) seguinte(s) campo(s): Nível");

                    }
                }
            }

            // Insert failures are not wrapped here, unlike update and delete, so the raw database
            // exception reaches the caller.
            return DbContext.Execute(command, registro, transaction) > 0 ? "Registro gravado com sucesso!" : "Nenhum registro foi gravado!";
        }

        public string AlteraRegistroCacCargo(CacCargoModel registro, CacCargoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // EMPRESA and CARGO may both be rewritten; the WHERE uses the Original values the
            // update model carries from identificadorRegistro.
            var command = @" update CAC_CARGO set EMPRESA = :Empresa,
                                                 CARGO = :Cargo,
                                                 DES_CARGO = :DesCargo,
                                                 NIVEL = :Nivel,
                                                 CODIGO_H3S = :CodigoH3s,
                                                 CARGO_SUBSTITUTO = :CargoSubstituto
                                           where EMPRESA = :OriginalEmpresa
                                             and CARGO = :OriginalCargo ";

            try
            {
                // Any database error is rethrown as BeltaroException, whose message points to the
                // table being in use or a foreign key, followed by the original exception text.
                return DbContext.Execute(command, new CacCargoUpdateModel(registro, identificadorRegistro), transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception exception)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_CARGO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception.ToString());
            }
        }

        /// <summary>
        /// revenda is not used: the delete matches on company and role across all dealers, so the
        /// approval policies of every dealer of the company are checked.
        /// </summary>
        public string ExcluiRegistroCacCargo(int empresa, int revenda, int cargo, IDbTransaction transaction = null)
        {
            // Any approval policy in this company, of any dealer, that uses the role blocks deletion
            // with an error naming the menu.
            if (ExisteRegistro("FAT_POLITICA_ALCADAS", "EMPRESA = :empresa and CARGO = :cargo", new { empresa, cargo }, transaction))
            {
                throw new BeltaroException($"Exclusão não permitida!  Cargo '{cargo}' está sendo utilizado no módulo de Faturamento, pelo menu 'Política de Alçadas'");
            }

            // Scans the company's roles in memory for the first one whose CargoSubstituto equals
            // this role; a role listed as its own substitute therefore blocks its own deletion.
            var cacCargoSubstituto = ObterListaCacCargo(empresa).Find(item => item.CargoSubstituto == cargo);
            if (cacCargoSubstituto != null)
            {
                throw new BeltaroException($"Exclusão não permitida!  Cargo '{cargo}' está sendo utilizado como 'Cargo Substituto' em '{cacCargoSubstituto.Cargo} - {cacCargoSubstituto.DesCargo}'");
            }

            var command = @" delete FROM CAC_CARGO
                                  where EMPRESA = :Empresa
                                    and CARGO = :Cargo ";
            try
            {
                // Only Empresa and Cargo are set, matching the two parameters the DELETE binds;
                // the result counts affected rows.
                var retorno = DbContext.Execute(command, new CacCargoModel { Empresa = empresa, Cargo = cargo }, transaction);
                return retorno > 0 ? retorno.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception exception)
            {
                // Database failures are rethrown with status 412 and the original exception text
                // appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_CARGO'." + exception.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Builds a fixed in-memory list of 17 code and description pairs on each call; nothing is
        /// read from the database.
        /// </summary>
        public List<CacCargoNivel> ObterListaNivel(int empresa)
        {
            return new List<CacCargoNivel>
            {
                new CacCargoNivel(1, "Manutenção"),
                new CacCargoNivel(2, "Reparo"),
                new CacCargoNivel(3, "Diagnóstico"),
                new CacCargoNivel(4, "Funilaria"),
                new CacCargoNivel(5, "Pintura"),
                new CacCargoNivel(6, "Inspeção Final"),
                new CacCargoNivel(7, "Lavador"),
                new CacCargoNivel(8, "Chefe de Oficina"),
                new CacCargoNivel(9, "Orçamentista"),
                new CacCargoNivel(10, "Garantista"),
                new CacCargoNivel(11, "Chefe de Funilaria e Pintura"),
                new CacCargoNivel(12, "Gerente de Serviços"),
                new CacCargoNivel(13, "Express Service"),
                new CacCargoNivel(14, "Montador"),
                new CacCargoNivel(15, "Gerente de Vendas"),
                new CacCargoNivel(16, "Gerente de Serviços"),
                new CacCargoNivel(17, "Gerente de Peças")
 
             };

        }

        /// <summary>
        /// CodigoH3sVisible uses the same brand test as CriaRegistroCacCargo, so the field is shown
        /// exactly for the dealers whose inserts enforce the level rule.
        /// </summary>
        public CacCargoInicializa InicializaControles(int empresa, int revenda)
        {
            var comandoMarcaRevenda = new GerRevendaModulo(empresa, revenda);

            return new CacCargoInicializa
            {
                CodigoH3sVisible = CNPMarcas.VerificaMarca(comandoMarcaRevenda.Marca, "HOND")
            };

        }

     }
}
