/*
 * Keeps the special-need codes attached to a chassis in OFI_FICHA_NECESSIDADE. It offers a read
 * that adds each code's description, a delete of the whole list and a single-code insert. The
 * batch change replaces the list by deleting it and then inserting codes parsed from a
 * semicolon-separated string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiFichaNecessidadeModulo : BaseModulo
    {
        public OfiFichaNecessidadeModulo() : this(null)
        {
        }

        public OfiFichaNecessidadeModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }


        public List<OfiFichaNecessidade> ObterNecessidadesEspeciais(string chassi, IDbTransaction transaction = null)
        {
            // The join to OFI_NECESSIDADE_ESPECIAL leaves out codes that have no description row,
            // and results are ordered by code.
            var sql = @"select FN.NECESSIDADE_ESPECIAL as Codigo,
                                  NE.DES_NECESSIDADE_ESPECIAL as Descricao
                             from OFI_FICHA_NECESSIDADE FN, 
                                  OFI_NECESSIDADE_ESPECIAL NE
                            where FN.NECESSIDADE_ESPECIAL = NE.NECESSIDADE_ESPECIAL
                              and FN.CHASSI = :chassi
                            order by FN.NECESSIDADE_ESPECIAL";

            return DbContext.ObterLista<OfiFichaNecessidade>(sql, new { chassi }, transaction);
        }

        public void ExcluirNecessidadeEspecial(string chassi, IDbTransaction transaction = null)
        {
            var sql = @"delete from OFI_FICHA_NECESSIDADE
                                 where CHASSI = :chassi";

            DbContext.Execute(sql, new { chassi }, transaction);
        }

        public void InserirNecessidadeEspecial(OfiFichaNecessidadeInserir registro, IDbTransaction transaction = null)
        {
            var sql = @"insert into OFI_FICHA_NECESSIDADE (CHASSI, NECESSIDADE_ESPECIAL)
                                                      values (:Chassi, :Codigo)";

            DbContext.Execute(sql, registro, transaction);
        }


        /// <summary>
        /// No transaction is passed to the delete or to the inserts.
        /// </summary>
        public void AlterarNecessidadeEspecialEmLote(OfiFichaNecessidadeAlterar registro)
        {
            ExcluirNecessidadeEspecial(registro.Chassi);

            // Null or empty input leaves the chassis with no codes, because the delete has already
            // run.
            if (string.IsNullOrEmpty(registro.CodigosSelecionados))
            {
                return;
            }

            // For "3;7" the codes "3" and "7" are inserted. Split keeps empty pieces, so "3;;7"
            // also yields an empty code, and a repeated code is inserted once per occurrence.
            foreach (var codigo in registro.CodigosSelecionados.Split(";"))
            {
                var registroIncluir = new OfiFichaNecessidadeInserir
                {
                    Chassi = registro.Chassi,
                    Codigo = codigo
                };

                InserirNecessidadeEspecial(registroIncluir);
            }
        }

    }
}
