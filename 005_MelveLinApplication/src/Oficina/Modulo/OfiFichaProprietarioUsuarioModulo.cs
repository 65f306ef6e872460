/*
 * Reads and changes the rows of OFI_FICHA_PROPRIETARIO_USUARIO that link a chassis and its owner
 * client (CHASSI, CLIENTE) to user clients (CLIENTE_USUARIO), each marked with a PRINCIPAL flag.
 * Every method builds SQL with named placeholders and runs it through the inherited DbContext,
 * passing the caller's optional transaction so several calls can share one unit of work. Listing
 * joins FAT_CLIENTE to add each user's name and dependent type. Batch insertion takes the user
 * codes as one delimited string, and changing the principal user is done with two updates in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiFichaProprietarioUsuarioModulo : BaseModulo
    {
        public OfiFichaProprietarioUsuarioModulo() : this(null)
        {

        }

        public OfiFichaProprietarioUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }
        #region [ Métodos Públicos ]
        /// <summary>
        /// ### ObterListaOfiFichaSeguimentoUsuarioVeiculo ###
        /// Obtém os usuario de acordo com o chassi passado no request
        /// </summary>
        public List<OfiFichaSeguimentoUsuarioVeiculo> ObterListaOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoBase request, IDbTransaction transaction = null)
        {
            // The placeholders :Chassi and :Cliente are filled from the request's properties of
            // the same names; rows come back grouped by owner and then sorted by user name.
            var sql = @"select FPU.CLIENTE as Cliente,
                                  FPU.CLIENTE_USUARIO as ClienteUsuario,
                                  FPU.PRINCIPAL as Principal,
                                  FPU.CHASSI as Chassi,
                                  FCL.NOME as Nome,
                                  FCL.TIPO_DEPENDENTE as TipoDependente
                             from OFI_FICHA_PROPRIETARIO_USUARIO FPU inner join (select CLIENTE, NOME, TIPO_DEPENDENTE from FAT_CLIENTE) FCL on (FCL.CLIENTE = FPU.CLIENTE_USUARIO)
                            where FPU.CHASSI = :Chassi
                              and FPU.CLIENTE = :Cliente
                         order by FPU.CLIENTE,
                                  FCL.NOME ";
            return DbContext.ObterLista<OfiFichaSeguimentoUsuarioVeiculo>(sql, request, transaction, true);
        }

        /// <summary>
        /// ### IncluirOfiFichaSeguimentoUsuarioVeiculoEmLote ###
        /// Insere os usuario de acordo com o chassi passado no request
        /// </summary>
        public void IncluirOfiFichaSeguimentoUsuarioVeiculoEmLote(OfiFichaSeguimentoUsuarioVeiculoIncluirEmLote request, IDbTransaction transaction = null)
        {
            // The chassis check object is built with its parameterless constructor, and the
            // caller's transaction is not passed to it.
            var fichaSeguimentoModulo = new FichaSeguimentoModulo();
            var sql = @"insert into OFI_FICHA_PROPRIETARIO_USUARIO (CHASSI,
                                                                       CLIENTE,
                                                                       CLIENTE_USUARIO,
                                                                       PRINCIPAL
                                                                      )
                                                              values (:Chassi,
                                                                      :Cliente,
                                                                      :CodigoClienteUsuario,
                                                                      :Principal
                                                                     )";
            // The codes are semicolon-separated: "12;34" inserts two rows, with CLIENTE_USUARIO 12
            // and 34, that share the same Principal value. An empty segment, such as from "12;",
            // makes Convert.ToInt32 throw a FormatException after the earlier rows were already
            // executed.
            foreach (var ClienteUsuario in request.ClienteUsuario.Split(';'))
            {
                // The same chassis is checked again on every iteration, before each insert.
                fichaSeguimentoModulo.VerificaChassiCadastrado(request.Chassi);
                // The anonymous object renames the parsed code to CodigoClienteUsuario so that it
                // binds to that placeholder.
                DbContext.Execute(sql, new { request.Chassi, request.Cliente, CodigoClienteUsuario = Convert.ToInt32(ClienteUsuario), request.Principal }, transaction);
            }
        }

        /// <summary>
        /// ### ExcluirOfiFichaSeguimentoUsuarioVeiculo ###
        /// Exclui os usuario de acordo com o chassi passado no request
        /// </summary>
        public void ExcluirOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoExcluir request, IDbTransaction transaction = null)
        {
            // All three columns must match, so at most one user link for that chassis and owner is
            // removed.
            var sql = @"delete from OFI_FICHA_PROPRIETARIO_USUARIO
                            where CHASSI = :Chassi
                              and CLIENTE = :Cliente
                              and CLIENTE_USUARIO = :ClienteUsuario";
            DbContext.Execute(sql, request, transaction);
        }

        /// <summary>
        /// ### AlterarOfiFichaSeguimentoUsuarioVeiculo ###
        /// Alteração do usuario principal e antigo usuario principal
        /// </summary>
        public void AlterarOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoIncluir request, IDbTransaction transaction = null)
        {
            // The first update clears PRINCIPAL for every user of the chassis and owner; only
            // afterwards is the chosen user set to 'S'. Running the steps in the other order would
            // clear the new principal as well.
            request.Principal = 'N';
            var sql = @" update OFI_FICHA_PROPRIETARIO_USUARIO
                               set PRINCIPAL = :Principal
                             where CHASSI = :Chassi
                               and CLIENTE = :Cliente ";

            DbContext.Execute(sql, request, transaction);
            request.Principal = 'S';
            // Appending this filter narrows the same statement to the single chosen user, and it
            // relies on the base SQL ending with the CLIENTE condition.
            sql += " and CLIENTE_USUARIO = :ClienteUsuario ";
            DbContext.Execute(sql, request, transaction);
        }
        #endregion [ Métodos Públicos ]
    }
}
