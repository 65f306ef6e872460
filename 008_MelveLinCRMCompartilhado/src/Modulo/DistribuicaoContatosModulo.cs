/*
 * Forwards lead contacts to the selected users. For each contact and each user, it reads a default
 * forma de contato and the user's department, creates a providência, and then updates the
 * contact's forwarding columns. When several users are given, each pass overwrites the previous
 * one, so the contact ends up assigned to the last user in the list, while one providência is
 * recorded per user. Any failure stops processing, and contacts already updated stay updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class DistribuicaoContatosModulo : BaseModulo
    {
        public void DistribuirContatos(List<DistribuicaoContatosModel> models, List<int> usuarios, int usuarioLogado)
        {
            // An empty user list is rejected with status 412. An empty model list simply does
            // nothing.
            if (usuarios.Count() == 0)
                throw new BeltaroException("Nenhum usuário foi selecionado.", statusCode: 412);
            foreach (var model in models)
            {
                var sql = "SELECT FORMA_CONTATO " +
                          " FROM VEI_PARAMETRO " +
                          " WHERE EMPRESA = :Empresa " +
                          "   AND REVENDA = :Revenda ";

                // The model is passed as the parameter object, so :Empresa and :Revenda bind to
                // its properties of the same names.
                var formaContatoPadrao = DbContext.ObterScalar<int>(
                    sql,
                    model);

                foreach (var codigoUsuario in usuarios)
                {
                    var contato = model.Contato;

                    sql = "SELECT DEPARTAMENTO " +
                          " FROM FAT_VENDEDOR" +
                          " WHERE EMPRESA = :Empresa" +
                          " AND REVENDA = :Revenda" +
                          " AND USUARIO = :codigoUsuario";

                    var codigoDepartamento = DbContext.ObterScalar<int>(
                        sql,
                        new
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            codigoUsuario = codigoUsuario
                        });

                    try
                    {
                        sql =
                            "UPDATE CAC_CONTATO " +
                            " SET ORIGEM_INTEGRACAO = null, " +
                            " USUARIO_ENCAMINHADO_ORIGINAL = :codigoUsuario, " +
                            " USUARIO_ENCAMINHADO = :codigoUsuario";
                        // The department column is written only when the lookup yields a positive
                        // code; otherwise the contact keeps its current department.
                        if (codigoDepartamento > 0)
                        {
                            sql += ", DEPARTAMENTO = :codigoDepartamento ";
                        }

                        sql += " WHERE EMPRESA = :Empresa " +
                               " AND REVENDA = :Revenda " +
                               " AND CONTATO = :contato";
                        var cProvidenciaModulo = new CacProvidenciaModulo();

                        // The providência is created first, and the contact is updated only when
                        // its result is greater than -1; any other result raises the 412 below.
                        if (cProvidenciaModulo.NovaProvidencia(
                                model.Empresa,
                                model.Revenda,
                                (int)contato,
                                usuarioLogado,
                                codigoUsuario,
                                formaContatoPadrao,
                                formaContatoPadrao,
                                $"LEAD ENCAMINHADO PARA ATENDIMENTO.",
                                null,
                                -1,
                                "",
                                "N",
                                "N",
                                "M",
                                "N",
                                "",
                                null) > -1)
                        {
                            DbContext.Execute(sql,
                                              new
                                              {
                                                  codigoUsuario,
                                                  codigoDepartamento,
                                                  model.Empresa,
                                                  model.Revenda,
                                                  contato
                                              });
                        }
                        else
                        {
                            throw new BeltaroException("O contato não pôde ser encaminhado.", statusCode: 412);
                        }
                    }
                    catch (Exception e)
                    {
                        // Every exception, including the 412 thrown above, is rethrown as a new
                        // 412 whose message embeds the full text of the original.
                        throw new BeltaroException($"Erro ao encaminhar contatos. {e}", statusCode: 412);
                    }
                }
            }
        }
    }
}
