/*
 * Maintains reservation types (VEI_TIPO_RESERVA) and the users linked to each type
 * (VEI_TIPO_RESERVA_USUARIO), and answers whether a user may use a given type. Post and Put
 * receive untyped values, convert the codes with Convert.ToInt32 and clean the description with
 * ValorTexto before binding. Put and Delete read the existing row first so that GravaLogAlteracao
 * can record it. The user-link methods write no log. PostUsuarios replaces a type's whole user
 * list, and PermissaoTipoReserva checks that list for one user.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoReservaModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        private DataSet dataSet = new DataSet();

        /// <summary>
        /// Returns a DataSet from BuscaParametros. The ORDER BY travels inside the condition text,
        /// after the company filter.
        /// </summary>
        public DataSet GetTipoReserva(int empresa)
        {
            string[] campos = { "EMPRESA", "TIPO_RESERVA", "DES_TIPO_RESERVA" };
            string tabela = "VEI_TIPO_RESERVA";
            string[] condicoes = { " EMPRESA =" + empresa.ToString() + " order by TIPO_RESERVA" };

            return _funcoesGerais.BuscaParametros(campos, tabela, condicoes);
        }

        /// <summary>
        /// The values arrive as object, so Convert.ToInt32 turns the codes into int and ValorTexto
        /// unwraps a quoted description before it is bound.
        /// </summary>
        public void Post(object empresa, object tipoReserva, object desTipoReserva)
        {
            string postString = @"insert into VEI_TIPO_RESERVA
                (EMPRESA, TIPO_RESERVA, DES_TIPO_RESERVA) values
                (:empresa, :tipoReserva, :desTipoReserva)";
            Conexao.GetInstance().Execute(postString, new
            {
                empresa = Convert.ToInt32(empresa),
                tipoReserva = Convert.ToInt32(tipoReserva),
                desTipoReserva = ValorTexto(desTipoReserva)
            });

            // The logged model strips every quote instead of calling ValorTexto. For example,
            // 'O''Neil' is stored as O'Neil but logged as ONeil.
            VeiTipoReservaModel model = new VeiTipoReservaModel
            {
                empresa = Convert.ToInt32(empresa),
                tipoReserva = Convert.ToInt32(tipoReserva),
                desTipoReserva = desTipoReserva.ToString().Replace("'", "")
            };

            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "VEI_TIPO_RESERVA", $"{model.empresa}-{model.tipoReserva}", model, model);
        }

        /// <summary>
        /// Lists the users linked to one type together with their login, ordered by login. Links
        /// with no matching GER_USUARIO row are dropped by the join.
        /// </summary>
        public List<VeiTipoReservaUsuarios> GetUsuarios(int empresa, int tipoReserva)
        {
            var selectString = @$"select T.EMPRESA AS empresa, T.TIPO_RESERVA AS tipoReserva, T.USUARIO AS usuario, U.LOGIN AS login
                            from VEI_TIPO_RESERVA_USUARIO T, GER_USUARIO U
                            where T.USUARIO = U.USUARIO
                              and T.EMPRESA = {empresa}
                              and T.TIPO_RESERVA = {tipoReserva}
                            order by U.LOGIN";

            return Conexao.GetInstance().ObterLista<VeiTipoReservaUsuarios>(selectString);
        }

        /// <summary>
        /// Replaces the type's whole user set. The delete clears every link first, then one insert
        /// runs per entry. An empty array leaves the type with no users, and a repeated id is
        /// inserted twice.
        /// </summary>
        public void PostUsuarios(int Empresa, int TipoReserva, int[] Usuario)
        {
            var deleteString = "delete from VEI_TIPO_RESERVA_USUARIO where EMPRESA =" + Empresa.ToString() + " and TIPO_RESERVA =" + TipoReserva.ToString() + "";
            Conexao.GetInstance().ManipulasiData(deleteString);

            for (int i = 0; i < Usuario.Length; i++)
            {
                var postString = @"insert into VEI_TIPO_RESERVA_USUARIO
                    (EMPRESA, TIPO_RESERVA, USUARIO) values
                    (" + Empresa.ToString() + "," + TipoReserva.ToString() + "," + Usuario[i].ToString() + ")";

                Conexao.GetInstance().ManipulasiData(postString);
            }
        }

        /// <summary>
        /// TipoReservaOriginal is the code stored now and tipoReserva is the new code, so the
        /// update can rename the key.
        /// </summary>
        public void Put(int TipoReservaOriginal, object empresa, object tipoReserva, object desTipoReserva)
        {
            int codEmpresa = Convert.ToInt32(empresa);
            int codTipoReserva = Convert.ToInt32(tipoReserva);

            var selectString = GetSelectString()
                + " WHERE EMPRESA = :empresa and TIPO_RESERVA = :tipoReservaOriginal";

            // Read with the original code before anything changes, for the log.
            VeiTipoReservaModel modelAntes = DbContext.Obter<VeiTipoReservaModel>(selectString, new { empresa = codEmpresa, tipoReservaOriginal = TipoReservaOriginal });

            string updateString = "update VEI_TIPO_RESERVA" +
                             " set EMPRESA = :empresa" +
                             ", TIPO_RESERVA = :tipoReserva" +
                             ", DES_TIPO_RESERVA = :desTipoReserva" +
                             " where EMPRESA = :empresa" +
                             " and TIPO_RESERVA = :tipoReservaOriginal";

            // The codes are compared as text, so 7 and "7" count as the same code. Only a real
            // change of code removes the user links. Note that the :tipoReserva parameter is bound
            // to the original code here.
            if (TipoReservaOriginal.ToString() != tipoReserva.ToString())
            {
                var deleteString = "delete from VEI_TIPO_RESERVA_USUARIO where EMPRESA = :empresa and TIPO_RESERVA = :tipoReserva";
                Conexao.GetInstance().Execute(deleteString, new { empresa = codEmpresa, tipoReserva = TipoReservaOriginal });
            }

            // The WHERE uses tipoReservaOriginal. EMPRESA is set to its own value, so only the
            // code and the description change.
            Conexao.GetInstance().Execute(updateString, new
            {
                empresa = codEmpresa,
                tipoReserva = codTipoReserva,
                desTipoReserva = ValorTexto(desTipoReserva),
                tipoReservaOriginal = TipoReservaOriginal
            });

            VeiTipoReservaModel modelDepois = new VeiTipoReservaModel
            {
                empresa = Convert.ToInt32(empresa),
                tipoReserva = Convert.ToInt32(tipoReserva),
                desTipoReserva = desTipoReserva.ToString().Replace("'", "")
            };

            // Logged under the new code, with the row read before the update and the newly built
            // model.
            _funcoesGerais.GravaLogAlteracao(modelDepois.empresa, 1, "A", "VEI_TIPO_RESERVA", $"{empresa}-{tipoReserva}", modelAntes, modelDepois);
        }

        public void Delete(int empresa, int tipoReserva)
        {
            var selectString = GetSelectString()
                + $" WHERE EMPRESA = {empresa} and TIPO_RESERVA = {tipoReserva}";

            // Read first so that the log keeps the deleted row as both the before and the after
            // state.
            VeiTipoReservaModel model = Conexao.GetInstance().Obter<VeiTipoReservaModel>(selectString);

            var deleteString = "delete from VEI_TIPO_RESERVA where EMPRESA =" + empresa.ToString() +
                                " and TIPO_RESERVA =" + tipoReserva.ToString();

            Conexao.GetInstance().ManipulasiData(deleteString);

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_TIPO_RESERVA", $"{empresa}-{tipoReserva}", model, model);
        }

        /// <summary>
        /// Returns null for null input. If the text is wrapped in single quotes, removes them and
        /// turns each doubled quote back into one, so 'It''s' becomes It's. Unwrapped text,
        /// including a lone ', is returned unchanged.
        /// </summary>
        private static string ValorTexto(object valor)
        {
            if (valor == null)
            {
                return null;
            }

            string texto = valor.ToString();
            if (texto.Length >= 2 && texto[0] == '\'' && texto[texto.Length - 1] == '\'')
            {
                texto = texto.Substring(1, texto.Length - 2).Replace("''", "'");
            }

            return texto;
        }

        /// <summary>
        /// The aliases match the VeiTipoReservaModel properties used by Obter.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS Empresa,
                            TIPO_RESERVA AS TipoReserva,
                            DES_TIPO_RESERVA AS DesTipoReserva
                            FROM VEI_TIPO_RESERVA";
        }

        /// <summary>
        /// Lists every type of the company. Because the user test sits in the ON clause of the
        /// outer join, types not linked to that user still appear, with a null USUARIO column.
        /// </summary>
        public List<TipoReservaUsuarioResult> ListaTipoReservaUsuario(int empresa, int usuario)
        {
            var query = @"select TRE.TIPO_RESERVA TipoReserva, TRE.DES_TIPO_RESERVA DesTipoReserva, TRU.USUARIO Usuario
               from VEI_TIPO_RESERVA TRE 
               left outer join VEI_TIPO_RESERVA_USUARIO TRU 
                on (TRE.EMPRESA = TRU.EMPRESA and 
                    TRE.TIPO_RESERVA = TRU.TIPO_RESERVA and 
                    TRU.USUARIO = :usuario) 
              where TRE.EMPRESA = :empresa ";

            return DbContext.ObterLista<TipoReservaUsuarioResult>(query, new { empresa, usuario });
        }

        /// <summary>
        /// A value of -1 is allowed without a query. Otherwise the user is allowed only when a link
        /// row exists, which makes the scalar non-empty.
        /// </summary>
        public bool PermissaoTipoReserva(int empresa, int tipoReserva, int usuario)
        {
            if (tipoReserva == -1)
            {
                return true;
            }

            var query = @"select TRE.TIPO_RESERVA
                        from VEI_TIPO_RESERVA TRE,      
                        VEI_TIPO_RESERVA_USUARIO TRU
                        where TRE.EMPRESA = TRU.EMPRESA   and 
                        TRE.TIPO_RESERVA = TRU.TIPO_RESERVA  and 
                        TRE.EMPRESA = :empresa  and 
                        TRE.TIPO_RESERVA = :tipoReserva   and 
                        TRU.USUARIO = :usuario ";

            string permite = DbContext.ObterScalar<string>(query, new { empresa, tipoReserva, usuario });

            return !string.IsNullOrEmpty(permite);
        }
    }
}
