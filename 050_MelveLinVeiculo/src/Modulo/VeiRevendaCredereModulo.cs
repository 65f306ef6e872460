/*
 * Maintains the Vei_Revenda_Credere table, which pairs a company and dealer with a LOJA_CREDERE
 * value, through list, insert, update, delete and single-lookup methods on the DbContext inherited
 * from BaseModulo. The write methods catch any exception and rethrow it as a BeltaroException that
 * carries only the message. SeparaParametros turns the combined "company.dealer" text of a
 * VeiEmpresaCredereModel into the VeiRevendaCredereModel that the writes expect.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiRevendaCredereModulo : BaseModulo
    {
        /// <summary>
        /// Returns every row, unfiltered and unsorted, in whatever order the database yields them.
        /// </summary>
        public List<VeiRevendaCredereModel> GetRevendaLojaCredere()
        {
            var commandText = @"SELECT EMPRESA Empresa,
                        REVENDA Revenda,    
                        LOJA_CREDERE LojaCredere
                        FROM
                        Vei_Revenda_Credere  ";

            return DbContext.ObterLista<VeiRevendaCredereModel>(commandText);
        }

        /// <summary>
        /// Any database error, such as a duplicate pair, is rethrown as a BeltaroException carrying
        /// only the message, without the original exception.
        /// </summary>
        public void PostRevendaLojaCredere(VeiRevendaCredereModel dados)
        {
            var commandText = @"INSERT INTO Vei_Revenda_Credere
                        (Empresa,Revenda,loja_credere)
                        values
                        (:Empresa,:Revenda,:LojaCredere)";
            try
            {
                DbContext.Execute(commandText, new{dados.Empresa,dados.Revenda,dados.LojaCredere});
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Splits the text at the first dot. For "12.3", IndexOf gives 2, so Empresa is ToInt of
        /// "12" and Revenda is ToInt of the 4 - 3 = 1 character from index 3, "3". Without a dot,
        /// IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
        /// </summary>
        public VeiRevendaCredereModel SeparaParametros(VeiEmpresaCredereModel dados)
        {
            var revenda = new VeiRevendaCredereModel()
            {
                Empresa = dados.Empresa.Substring(0,dados.Empresa.IndexOf(".")).ToInt(),
                Revenda = dados.Empresa.Substring(dados.Empresa.IndexOf(".") + 1,(dados.Empresa.Length) - (dados.Empresa.IndexOf(".") + 1)).ToInt(),
                LojaCredere = dados.LojaCredere
            };
            return revenda;
        }

        /// <summary>
        /// The WHERE uses empresaOrigem and revendaOrigem while SET writes the new values, so one
        /// call can move a row to a different company/dealer key as well as change its
        /// LOJA_CREDERE.
        /// </summary>
        public void PutRevendaLojaCredere(VeiRevendaCredereModel dados,int empresaOrigem, int revendaOrigem)
        {
            var commandText = @"UPDATE Vei_Revenda_Credere
                        set
                        Empresa = :Empresa,
                        Revenda = :Revenda,
                        Loja_Credere = :LojaCredere
                        where
                        Empresa = :empresaOrigem
                        and Revenda = :revendaOrigem";
            try
            {
                DbContext.Execute(commandText, new{dados.Empresa,dados.Revenda,dados.LojaCredere,revendaOrigem,empresaOrigem});
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        public void DeleteRevendaLojaCredere(int empresa, int revenda)
        {
            var commandText = @"DELETE FROM Vei_Revenda_Credere
                        where
                        Empresa = :empresa and
                        Revenda = :revenda ";
            try
            {
                DbContext.Execute(commandText, new { empresa,revenda });
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Empresa and Revenda are ints written straight into the SQL text. When the lookup comes
        /// back null and exception is true, a 412 BeltaroException is thrown; otherwise the null is
        /// returned to the caller.
        /// </summary>
        public string GetLojaCredere(int Empresa,int Revenda, bool exception)
        {
            var commandText = $@"SELECT LOJA_CREDERE 
                              FROM Vei_Revenda_Credere
                              where empresa = {Empresa}
                              and revenda = {Revenda} ";

            var loja = DbContext.ObterScalar<string>(commandText);
            if(loja == null)
            {
                if(exception)
                    throw new BeltaroException("Loja Credere não configurada para Empresa/Revenda atual", null, 412);
                

                return loja;
            }
            else
                return loja;           
        }

    }
}
