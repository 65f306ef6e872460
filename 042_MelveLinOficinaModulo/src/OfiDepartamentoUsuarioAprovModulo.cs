/*
 * Maintains the approver list in OFI_DEPARTAMENTO_USUARIO_APROV through the shared Conexao
 * instance. PostOfiDepUsuAprov replaces a department's approvers as a whole. It deletes every user
 * for that department and then inserts one row per user id in the comma-separated list.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using System;

namespace MelveLin.Oficina.Modulo
{
    public class OfiDepartamentoUsuarioAprovModulo
    {
        public void PostOfiDepartamentoUsuarioAprov(OfiDepartamentoUsuarioAprovModel model)
        {
            string query = @"insert into OFI_DEPARTAMENTO_USUARIO_APROV
                                ( USUARIO, EMPRESA, REVENDA, DEPARTAMENTO )
                               values( :Usuario, :Empresa, :Revenda, :Departamento)";
            
            // Columns bind by name from the model's Usuario, Empresa, Revenda and Departamento
            // properties.
            Conexao.GetInstance().Execute(query, model);
        }

        /// <summary>
        /// The optional arguments only narrow the delete. With both null, every approver row of the
        /// empresa and revenda is removed; with departamento alone, only that department's rows are
        /// removed.
        /// </summary>
        public void DeleteOfiDepartamentoUsuarioAprov(int empresa, int revenda, int? usuario = null, int? departamento = null)
        {
            string query = $@"Delete from OFI_DEPARTAMENTO_USUARIO_APROV
                            where EMPRESA = {empresa}
                            and REVENDA = {revenda}" +
                            (usuario == null ? "" : $" and USUARIO = {usuario}") +
                            (departamento == null ? "" : $" and DEPARTAMENTO = {departamento}");
            Conexao.GetInstance().ManipulasiData(query);
        }

        public void PostOfiDepUsuAprov(OfiDepUsuAprovRequest model)
        {
            // Deleting first makes the call a full replacement, so an empty or null list leaves
            // the department with no approvers.
            DeleteOfiDepartamentoUsuarioAprov(model.Empresa, model.Revenda, departamento: model.Departamento);

            if(!string.IsNullOrEmpty(model.UsuariosSelecionados))
            {
                // Example: "12,34" inserts users 12 and 34. Empty entries such as in "12,,34" or a
                // trailing comma are skipped; a non-numeric entry throws after the delete has
                // already run, and nothing here rolls that back.
                string[] usuarios = model.UsuariosSelecionados.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string usuario in usuarios)
                {
                    this.PostOfiDepartamentoUsuarioAprov(new OfiDepartamentoUsuarioAprovModel
                    {
                        Usuario = int.Parse(usuario),
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Departamento = model.Departamento
                    });
                }
            }
        }
    }
}
