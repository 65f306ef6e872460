/*
 * Exposes HTTP endpoints under the Cadastro route for reading and changing user records, user
 * groups, cargos, sales teams and per-user menus. The simple reads and single-column updates build
 * SQL text in place, often through generateSelectSQL, run it through the Conexao singleton, and
 * copy DataSet rows into model arrays. Everything else is delegated to UsuariosModulo,
 * GerUsuarioRevendaModulo, GerGrupoModulo and the SelRegistro modules, each created fresh per
 * call. The dataSet property is the only shared state: each query method overwrites it and then
 * reads its rows, so it holds only the latest result. Errors are handled in three ways: some
 * endpoints return 400 with messages from RetornaMensagemUsuario, the later ones map the exception
 * through ExceptionManager, and the plain SQL endpoints let exceptions propagate to the framework.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO;
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Modulos.Geral.Cadastro;
using System.Linq;
using System.Data.Common;
using MelveLin.Geral.Modulos;
using System.Net.Mail;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Utils;
using MelveLin.Modulos.Faturamento;


namespace MelveLin.Controllers.Configuracao.Cadastro.Usuarios
{
    /// <summary>
    /// Controle para a manipulação de Usuários.
    /// </summary>
    [Route("Cadastro")]
    [ApiController]
    public class usuarioGeralCadastroController : ControllerBase
    {

        /// <summary>
        ///Dados de retorno de uma consulta ao banco de dados.
        /// </summary>
        public DataSet dataSet { get; private set; }


        /// <summary>
        /// Inicia uma consulta no banco de dados.
        /// </summary>
        /// <param name="campos">Atributos que serão pesquisados no banco de dados.</param>
        /// <param name="Usuario">Parametro da consulta SQL.</param>
        /// <returns>Comando SQL formado.</returns>
        private string generateSelectSQL(string[] campos, int Usuario)
        {
            // Builds the statement by appending each requested column after a delimiter. For
            // {"CPF","DTA_ADMISSAO","CODIGO_FUNCIONAL"} and Usuario 7 the result is SELECT
            // CPF,DTA_ADMISSAO,CODIGO_FUNCIONAL FROM ger_usuario WHERE usuario = 7.
            string sql = "SELECT ";
            // Starts empty so the first column gets no leading comma; it becomes a comma after the
            // first append.
            string delimitador = "";

            // A zero-length array selects every column with *. A null array throws
            // NullReferenceException here, before any text is built.
            if (campos.Length > 0)
            {
                for (int i = 0; i < campos.Length; i++)
                {
                    sql += delimitador + campos[i];
                    delimitador = ",";
                }
            }
            else
            {
                sql += "*";
            }

            // Usuario is an int, so the filter is always plain digits. The method only builds
            // text; callers pass it to Conexao.GetData and then read the rows from dataSet.
            return sql + " FROM ger_usuario WHERE usuario = " + Usuario;
        }

        /// <summary>
        /// Seleciona a lista de cargos.
        /// </summary>
        /// <returns>Retorna a lista de cargos.</returns>
        [Route("SelecionaListaCargos")]
        [AcceptVerbs("POST")]
        public SelRegistro SelecionarMarca(SelRegistroCargoModulo cargo)
        {
            // The static factory builds the selection object from the posted filter. execute()
            // runs on that same object before it is returned, so the response body is the object
            // as it stands after execution.
            SelRegistro retorno = SelRegistroCargoModulo.SelRegistroListaCargos(cargo);
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// Follows the same pattern as SelecionarMarca, but the factory also receives the fixed
        /// arguments "Time;Nome" and 0 together with the posted filter. There is no try/catch, so
        /// any failure in the factory or in execute() reaches the framework's exception handling.
        /// </summary>
        [Route("SelecionaTimeVendas")]
        [AcceptVerbs("POST")]
        public SelRegistro SelecionarTimeVendas(SelRegistroTimeVendasModulo tVendas)
        {
            SelRegistro retorno = SelRegistroTimeVendasModulo.SelRegistroListaTimeVendas(tVendas,"Time;Nome", 0);
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// Obtem a descrição do cargo.
        /// </summary>
        /// <param name="Empresa"> Empresa</param>
        /// <param name="Cargo">Cargo</param>
        /// <returns>Descrição do cargo</returns>
        [Route("descricaoCargo/{Empresa}/{Cargo}")]
        [AcceptVerbs("GET")]
        public cargos GetCargos(int Empresa,int Cargo)
        {
            // The result object is created before the try so that both the success path and the
            // catch can fill it and return the same type.
            cargos descricaoCargo = new cargos();
            // Empresa and Cargo are route ints, so the WHERE clause only receives digits. For
            // Empresa 1 and Cargo 12 it reads EMPRESA =1 and CARGO =12.
            string sql = "select des_cargo from cac_cargo where "+
                         "EMPRESA =" + Empresa + " and " +
                         "CARGO =" + Cargo;
            try
            {
                // Overwrites the shared dataSet property. Only the first row's des_cargo is read
                // and upper-cased; any further rows are ignored.
                dataSet = Conexao.GetInstance().GetData(sql);
                descricaoCargo.desCargo = dataSet.Tables[0].Rows[0]["des_cargo"].ToString().ToUpper();
                return descricaoCargo;
            }
            catch (Exception )
            {
                // Every failure ends here: no matching row (Rows[0] throws), a NULL-free but
                // missing table, or a database error. Each one produces this fixed description, so
                // callers always receive a cargos object and cannot tell the cases apart.
                descricaoCargo.desCargo = "Cargo Excluído";
                return descricaoCargo;
            }
        }

        /// <summary>
        /// Obtém as informações do usuário
        /// </summary>
        /// <remarks>
        /// Retorna as informações do usuário.
        /// </remarks>
        /// <param name="Usuario">Usuario.</param>
        /// <returns>usuario.</returns>
        [Route("usuario/{Usuario}")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(usuarioGeralModels))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<usuarioGeralModels> GetUsuario(int Usuario)
        {
            try
            {
                // Loading is delegated entirely to UsuariosModulo.GetUser, and its model is
                // returned unchanged as the 200 body.
                usuarioGeralModels retorna = new UsuariosModulo().GetUser(Usuario); 
                return Ok(retorna);

            }
            catch (Exception erro)
            {
                // Any exception becomes status 400, carrying the list of messages that
                // RetornaMensagemUsuario derives from it.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Valida se o código funcional é válido
        /// </summary>
        /// <remarks>
        /// Código funcional válido.
        /// </remarks>
        /// <param name="codigoFuncional">CodigoFuncional.</param>
        /// <returns>codigoFuncional.</returns>
        [Route("ValidaUsuarioIdentFuncional/{codigoFuncional}/{usuario}")]  
        [AcceptVerbs("GET")]
        public ActionResult ValidaUsuarioIdentFuncional(long codigoFuncional, int usuario)
        {
            try
            {
                // ValidaUsuarioIdentFuncional reports rejection only by throwing. It takes usuario
                // first and the code second, the reverse of the route order.
                UsuariosModulo usuarios = new UsuariosModulo();
                usuarios.ValidaUsuarioIdentFuncional(usuario, codigoFuncional);
                return Ok("Código funcional válido");
            }
            catch (Exception erro)
            {
                // A rejection is also answered with status 200, with the exception message as the
                // body. Clients can only tell the outcome by comparing the text with the fixed
                // success string.
                return Ok(erro.Message);
            }
        }

        /// <summary>
        /// Valida se o CPF é válido.
        /// </summary>
        /// <remarks>
        /// Código CPF válido.
        /// </remarks>
        /// <param name="cpf">CPF.</param>
        /// <returns>CPF válido.</returns>
        [Route("ValidaUsuarioCPF/{cpf}/{usuario}")]
        [AcceptVerbs("GET")]
        public ActionResult ValidaUsuarioCPF(long cpf, int usuario)
        {
            try
            {
                // ValidaUsuarioCPF signals a rejected CPF only by throwing; its arguments are
                // usuario then cpf.
                UsuariosModulo usuarios = new UsuariosModulo();
                usuarios.ValidaUsuarioCPF(usuario, cpf);
                return Ok("CPF válido.");
            }
            catch (Exception erro)
            {
                // As with the functional code, a rejection still returns 200 with the exception
                // text, distinguishable only from the "CPF válido." string.
                return Ok(erro.Message);
            }
        }

        /// <summary>
        /// Atualiza a senha e outros campos.
        /// </summary>
        /// <remarks>
        /// Atualiza na tabela a senha do usuário.
        /// </remarks>        
        /// <param name="Usuario">Usuario.</param>
        /// <param name="usuarioGeral">UsuarioGeral.</param>
        /// <returns>usuarioGeralCadastroLogin.</returns>
        [Route("usuarioGeralCadastroLogin/{Usuario}")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("PUT")]
        public ActionResult Put(usuarioGeralModels usuarioGeral, int Usuario)
        {
            try
            {
                // getPropertyValues is given the posted model together with its own campos list.
                // Its result is cast to a string-keyed dictionary; if it returns another type, the
                // InvalidCastException is caught below and reported as 400.
                Dictionary<string, object> camposAlterados = (Dictionary<string, object>)CNPUtilsInfra.getPropertyValues(usuarioGeral, usuarioGeral.campos);

                UsuariosModulo usuarios = new UsuariosModulo();
                // The collected values and the route's Usuario go to UpdateUserGeneral, which
                // performs the actual update.
                usuarios.UpdateUserGeneral(camposAlterados, Usuario);
                return Ok("Usuário" + " alterado com sucesso!");
            }
            catch (Exception erro)
            {
                // Same handling as GetUsuario: the exception is turned into a list of user
                // messages and sent with status 400.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Exclui um usuario.
        /// </summary>
        /// <remarks>
        /// Exclui um usuario da tabela.
        /// </remarks>        
        /// <param name="Usuario">Usuario.</param>
        /// <returns>Excluir usuário.</returns>
        [Route("usuarioGeral/{Usuario}")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("DELETE")]
        public ActionResult ExcluirUsuario(int Usuario)
        {
            try
            {
                UsuariosModulo excluirUsuario = new UsuariosModulo();
                // Deletion is left entirely to UsuariosModulo.ExcluiUsuario. The success text is
                // returned only if that call does not throw.
                excluirUsuario.ExcluiUsuario(Usuario);
                return Ok("Usuário" + " excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {

                // Any exception from the module becomes status 400 with the RetornaMensagemUsuario
                // message list.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Obtém os usuários dos usuários pertencentes ao GER_GRUPO STATUS = 'G'
        /// </summary>
        /// <returns>Retorna um array de objeto preenchido</returns>
        [Route("usuariosGerente")]
        [AcceptVerbs("GET")]
        public cadastroUsuarioGerente[] GetGerente()
        {

            // Fixed query with no parameters; only rows whose status column is 'G' come back, one
            // array element per row.
            string sql = "select usuario, nome from ger_usuario where status = 'G'";

            // Overwrites dataSet. The loop below reads from this same result, so no other query on
            // this instance may run until the loop finishes.
            dataSet = Conexao.GetInstance().GetData(sql);

            // The array is sized from the row count, so when no user matches the caller gets an
            // empty array, not null.
            cadastroUsuarioGerente[] usuarioGerente = new cadastroUsuarioGerente[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                usuarioGerente[i] = new cadastroUsuarioGerente();

                // Int32.Parse throws on a NULL usuario, because DBNull.ToString() gives an empty
                // string, and on non-numeric text. With no try/catch, that exception leaves the
                // action.
                usuarioGerente[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // A NULL name becomes an empty string rather than throwing; names are upper-cased
                // before they are returned.
                usuarioGerente[i].nome = dataSet.Tables[0].Rows[i]["NOME"].ToString().ToUpper();
            }

            return usuarioGerente;
        }

        /// <summary>
        /// Obtém os usuários da tabela ger_usuario
        /// </summary>
        /// <remarks>
        /// Retorna vários registro da tabela ger_usuario normalmente, caso algum campo da chave seja passado retorna apenas os que atendem o filtro.
        /// </remarks>
        /// <returns>Lista de registros da tabela GER_USUARIO</returns>
        [Route("usuarios")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(List<CadastroUsuario>))]
        [ProducesResponseType(400, Type = typeof(List<string>))]
        [AcceptVerbs("GET")]
        public IList<CadastroUsuario> GetUsuarios()
        {

            // The LEFT JOIN keeps users whose grupo has no ger_grupo row, and for them nomeGrupo
            // comes back NULL. The column aliases are the names ObterLista receives when it fills
            // CadastroUsuario.
            string sql = "SELECT gu.grupo grupo, gg.des_grupo nomeGrupo, gu.usuario usuario, gu.login login, gu.nome nomeUsuario FROM ger_usuario gu LEFT JOIN ger_grupo gg on (gu.grupo = gg.grupo)";

            // There is no try/catch, so database or mapping errors propagate to the framework's
            // exception handling.
            return Conexao.GetInstance().ObterLista<CadastroUsuario>(sql);
        }

        /// <summary>
        /// Obtém os grupos dos usuários.
        /// </summary>
        /// <returns>Retorna grupo e numero do grupo.</returns>
        [Route("gruposUsuario")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(gruposUsuario[]))]
        [ProducesResponseType(400, Type = typeof(List<string>))]
        [AcceptVerbsAttribute("GET")]
        public gruposUsuario[] GetGrupoUsuarios()
        {

            // Every group is read with no filter. The array holds one element per ger_grupo row
            // and is empty when the table is empty.
            string sql = "select GRUPO, DES_GRUPO from ger_grupo";

            dataSet = Conexao.GetInstance().GetData(sql);

            gruposUsuario[] grupos = new gruposUsuario[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                grupos[i] = new gruposUsuario();

                // GRUPO goes through Int32.Parse, so a NULL or non-numeric key throws out of the
                // action. DES_GRUPO is upper-cased, and a NULL becomes an empty string.
                grupos[i].grupo = Int32.Parse(dataSet.Tables[0].Rows[i]["GRUPO"].ToString());
                grupos[i].descricaoGrupo = dataSet.Tables[0].Rows[i]["DES_GRUPO"].ToString().ToUpper();
            }

            return grupos;
        }

        /// <summary>  
        /// Usuário revenda padrão.
        /// </summary>  
        /// <remarks>  
        /// Retorna dados da tabela GER_USUARIO_REVENDA do usuário com revenda marcada como padrão.
        /// </remarks>   
        /// <param name="usuario">usuario.</param>   
        /// <returns>GetRevenda.</returns> 
        [Route("usuarioGeralCadastroRevendaPadrao/{usuario}")]
        [AcceptVerbs("GET")]
        public ActionResult<CadastroUsuarioRevendaPadrao> GetRevenda(int usuario)
        {
            // Only the row flagged PADRAO = 'S' is selected. The interpolated usuario is an int
            // and is inserted as plain digits; the aliases name the columns for Obter's mapping.
            string sql = "SELECT USUARIO as usuario, EMPRESA as empresa, REVENDA as revenda FROM GER_USUARIO_REVENDA " +
                          $"WHERE USUARIO = {usuario} AND PADRAO = 'S'";

            // Obter maps the result into a single CadastroUsuarioRevendaPadrao. It is returned
            // with 200 as-is, with no check here on whether a default row was found.
            CadastroUsuarioRevendaPadrao revendaPadrao = Conexao.GetInstance().Obter<CadastroUsuarioRevendaPadrao>(sql);

            return Ok(revendaPadrao);
        }

        /// <summary>  
        /// Obtem os dados registrados em GER_USUARIO... CPF, Código Funcional e Admissão  .
        /// </summary>  
        /// <remarks>  
        /// Retorna os dados em um array com o objeto tipo CadastroUsuarioDados na classe cadastroUsuarioDados.
        /// </remarks> 
        /// <param name="Usuario">Usuario.</param> 
        /// <returns>Array do tipo objeto -> CadastroUsuarioDados </returns>  
        [Route("usuarioGeralCadastroDados/{Usuario}")]
        [AcceptVerbsAttribute("GET")]
        public cadastroUsuarioDados[] GetDados(int Usuario)
        {

            // generateSelectSQL turns these three columns plus Usuario into SELECT
            // CPF,DTA_ADMISSAO,CODIGO_FUNCIONAL FROM ger_usuario WHERE usuario = <Usuario>.
            string sql = generateSelectSQL(new string[]{
            "CPF" ,
            "DTA_ADMISSAO",
            "CODIGO_FUNCIONAL"}, Usuario);

            dataSet = Conexao.GetInstance().GetData(sql);

            // The result is an array even though it is filtered by one user id. It has one element
            // per returned row and is empty for an unknown user.
            cadastroUsuarioDados[] usuarioDados = new cadastroUsuarioDados[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                usuarioDados[i] = new cadastroUsuarioDados();

                // TryParse turns a NULL CPF (empty text from DBNull) or any non-numeric text into
                // a null CPF instead of throwing. An 11-digit value such as 10000000000 exceeds
                // int's 2,147,483,647, so CPF has to be parsed as long.
                usuarioDados[i].CPF = long.TryParse(dataSet.Tables[0].Rows[i]["CPF"].ToString(), out long value) ? (Nullable<long>)value : (Nullable<long>)null;
                // CODIGO_FUNCIONAL gets the same null-on-failure treatment but as an int, so a
                // stored value above 2,147,483,647 also comes back null rather than throwing.
                usuarioDados[i].codigoFuncional = int.TryParse(dataSet.Tables[0].Rows[i]["CODIGO_FUNCIONAL"].ToString(), out int cod) ? (Nullable<int>)cod : (Nullable<int>)null;
                // The date is parsed only when the column is not NULL; otherwise dataAdmissao
                // keeps whatever value the new object starts with. DateTime.Parse reads the
                // database's text form using the server's current culture.
                if (dataSet.Tables[0].Rows[i]["DTA_ADMISSAO"] != DBNull.Value)
                    usuarioDados[i].dataAdmissao = DateTime.Parse(dataSet.Tables[0].Rows[i]["DTA_ADMISSAO"].ToString());
            }

            return usuarioDados;
        }


        /// <summary>
        /// Atualiza os dados salvo na tabela GER_USUARIO.
        /// </summary>
        /// <remarks>
        /// Atualiza os dados no banco.
        /// </remarks>
        /// <param name="dados">Envia um objeto do tipo CadastroUsuarioDados na class cadastroUsuarioDados</param>
        /// <returns>Faz update na tabela ger_usuario sem retorno.</returns>
        [Route("usuarioGeralCadastroDados")]
        [AcceptVerbsAttribute("PUT")]
        public void Put(cadastroUsuarioDados dados)
        {
            // CPF and CODIGO_FUNCIONAL are written as bare numbers, or as the literal NULL when
            // the model's value is null, so a cleared field is stored as NULL rather than 0. The
            // admission date is written as a quoted day-first string. In .NET custom formats the
            // slash is the culture's date separator, so the database must accept that form.
            string sql = "update ger_usuario set " +
                                    "CPF = " + (dados.CPF?.ToString() ?? "NULL") + ", " +
                                    "CODIGO_FUNCIONAL = " + (dados.codigoFuncional?.ToString() ?? "NULL") + ", " +
                                    "DTA_ADMISSAO = '" + dados.dataAdmissao.ToString("dd/MM/yyyy") + "' " +
                                    "where usuario = " + dados.usuario;

            // ManipulasiData runs the statement. The action returns void, so success is an empty
            // response and any exception propagates.
            Conexao.GetInstance().ManipulasiData(sql);
        }


        /// <summary>
        /// Verifica se um determinado usuario esta bloqueado.
        /// </summary>
        /// <remarks>
        /// Retorna a situação do campo Bloqueado da tabela GER_USUARIO.
        /// </remarks>
        /// <param name="Usuario"> Recebe o usuario </param>
        /// <returns> Retorna um S ou um N marcado como uBloqueado</returns>
        [Route("usuarioGeralCadastroBloqueio/{Usuario}")]
        [AcceptVerbsAttribute("GET")]
        public usuarioBloqueado[] GetBloqueado(int Usuario)
        {
            // Produces SELECT USUARIO,BLOQUEADO FROM ger_usuario WHERE usuario = <Usuario>.
            string sql = generateSelectSQL(new string[]{
            "USUARIO" ,
            "BLOQUEADO"}, Usuario);

            dataSet = Conexao.GetInstance().GetData(sql);

            usuarioBloqueado[] usuario = new usuarioBloqueado[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {

                usuario[i] = new usuarioBloqueado();

                // Upper-casing lets a stored lowercase s or n still match the comparisons below; a
                // NULL column becomes an empty string.
                usuario[i].bloqueado = dataSet.Tables[0].Rows[i]["BLOQUEADO"].ToString().ToUpper();

                // Any value other than S or N, including an empty string, leaves uBloqueado at its
                // initial value. Only bloqueado and uBloqueado are filled from the row.
                if (usuario[i].bloqueado.ToString() == "S")
                    usuario[i].uBloqueado = true;

                else if (usuario[i].bloqueado.ToString() == "N")
                    usuario[i].uBloqueado = false;

            }

            return usuario;
        }

        /// <summary>
        /// Atualiza na tabela GER_USUARIO se um determinado usuario esta Bloqueado.
        /// </summary>
        /// <remarks>
        /// Atualiza o campo BLOQUEADO da tabela GER_USUARIO com a informação enviada pelo front.
        /// </remarks>        
        /// <param name="bloqueio">Recebe Usuario que esta sendo manipulado e um valor booleano marcado como uBloqueado.</param>
        [Route("usuarioGeralCadastroBloqueio")]
        [AcceptVerbsAttribute("PUT")]
        public void Put(usuarioBloqueado bloqueio)
        {
            // The boolean alone picks the stored flag: true writes 'S' and false writes 'N'. The
            // return after the first update ends the method, so exactly one update runs per call.
            if (bloqueio.uBloqueado)
            {
                string sql = "update ger_usuario set BLOQUEADO ='S'  where USUARIO =" + bloqueio.usuario;

                Conexao.GetInstance().ManipulasiData(sql);

                return;
            }

            else if (!bloqueio.uBloqueado)
            {
                // This branch is reached for every false value, because its condition is the
                // negation of the first; bloqueio.usuario is inserted as plain digits.
                string sql = "update ger_usuario set BLOQUEADO ='N'  where USUARIO =" + bloqueio.usuario;

                Conexao.GetInstance().ManipulasiData(sql);
            }

        }

        /// <summary>
        /// Verifica se um determinado usuario esta Ativo.
        /// </summary>
        /// <remarks>
        /// Retorna a situação do campo ATIVO da tabela GER_USUARIO.
        /// </remarks>
        /// <param name="Usuario"> Recebe o usuario </param>
        /// <returns> Retorna um S ou um N marcado como uAtivo</returns>
        [Route("usuarioGeralCadastroAtivo/{Usuario}")]
        [AcceptVerbsAttribute("GET")]
        public usuarioAtivo[] GetAtivo(int Usuario)
        {
            // Produces SELECT USUARIO,ATIVO FROM ger_usuario WHERE usuario = <Usuario>.
            string sql = generateSelectSQL(new string[]{
            "USUARIO" ,
            "ATIVO"}, Usuario);

            dataSet = Conexao.GetInstance().GetData(sql);

            usuarioAtivo[] usuario = new usuarioAtivo[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {

                usuario[i] = new usuarioAtivo();

                // USUARIO is copied into the result here and parsed with Int32.Parse, so a
                // non-numeric value throws out of the action.
                usuario[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // Upper-cased so that a lowercase s or n still matches the comparisons below.
                usuario[i].ativo = dataSet.Tables[0].Rows[i]["ATIVO"].ToString().ToUpper();

                // A value that is neither S nor N, such as the empty string from a NULL column,
                // leaves uAtivo unchanged from its initial value.
                if (usuario[i].ativo.ToString() == "S")
                    usuario[i].uAtivo = true;

                else if (usuario[i].ativo.ToString() == "N")
                    usuario[i].uAtivo = false;

            }

            return usuario;
        }

        /// <summary>
        /// Atualiza na tabela GER_USUARIO se um determinado usuario esta Ativo.
        /// </summary>
        /// <remarks>
        /// Atualiza o campo ATIVO da tabela GER_USUARIO com a informação enviada pelo front.
        /// </remarks>        
        /// <param name="ativo">Recebe Usuario que esta sendo manipulado e um valor booleano marcado como uAtivo.</param>
        [Route("usuarioGeralCadastroAtivo")]
        [AcceptVerbsAttribute("PUT")]
        public void Put(usuarioAtivo ativo)
        {
            // Maps the boolean onto the stored flag: true becomes 'S' and false becomes 'N'.
            // Exactly one of the two updates runs, and nothing is returned to the caller.
            if (ativo.uAtivo)
            {
                string sql = "update ger_usuario set ATIVO ='S'  where USUARIO =" + ativo.usuario;

                Conexao.GetInstance().ManipulasiData(sql);

                return;
            }

            else if (!ativo.uAtivo)
            {
                string sql = "update ger_usuario set ATIVO ='N'  where USUARIO =" + ativo.usuario;

                Conexao.GetInstance().ManipulasiData(sql);
            }

        }

        /// <summary>
        /// Verifica DATA DO ULTIMO BLOQUEIO de um determinado Usuario.
        /// </summary>
        /// <remarks>
        /// Retorna a situação do campo DTA_INATIVACAO da tabela GER_USUARIO.
        /// </remarks>
        /// <param name="Usuario"> Recebe o usuario.</param>
        /// <returns> Retorna a Data do ultimo bloqueio.</returns>
        [Route("usuarioGeralCadastroDataInativo/{Usuario}")]
        [AcceptVerbsAttribute("GET")]
        public dataInativo[] GetDataInativo(int Usuario)
        {
            // Produces SELECT USUARIO,DTA_INATIVACAO FROM ger_usuario WHERE usuario = <Usuario>.
            string sql = generateSelectSQL(new string[]{
            "USUARIO" ,
            "DTA_INATIVACAO" }, Usuario);

            dataSet = Conexao.GetInstance().GetData(sql);

            dataInativo[] data = new dataInativo[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                data[i] = new dataInativo();

                data[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // A NULL inactivation date is skipped, so dataInativacao keeps its initial value.
                // Otherwise the column's text is parsed with the current culture.
                if (dataSet.Tables[0].Rows[i]["DTA_INATIVACAO"] != DBNull.Value)
                    data[i].dataInativacao = DateTime.Parse(dataSet.Tables[0].Rows[i]["DTA_INATIVACAO"].ToString());
            }

            return data;
        }

        /// <summary>
        /// Atualiza DATA DO ULTIMO BLOQUEIO de um determinado Usuario.
        /// </summary>
        /// <remarks>
        /// Atualiza o campo DTA_INATIVACAO da tabela GER_USUARIO com a informação enviada pelo front.
        /// </remarks>        
        /// <param name="dataI">Recebe Usuario e data do ultimo bloqueio ou do ultimo desbloqueio.</param>
        [Route("usuarioGeralCadastroDataInativo")]
        [AcceptVerbsAttribute("PUT")]
        public void Put(dataInativo dataI)
        {
            // Always writes a date: the posted dataInativacao, formatted dd/MM/yyyy with the
            // culture's date separator and quoted. This endpoint has no path that stores NULL.
            string sql = "update ger_usuario set " +
                                    "DTA_INATIVACAO = '" + dataI.dataInativacao.ToString("dd/MM/yyyy") + "' " +
                                    "where usuario = " + dataI.usuario;

            // A void action: success returns no body, and database exceptions propagate.
            Conexao.GetInstance().ManipulasiData(sql);
        }


        /// <summary>
        /// Obtém os menus de um determinado Usuario.
        /// </summary>
        /// <remarks>
        /// Retorna empresa, revenda, menu e descrição do menu das tabelas GER_USUARIO_MENU e GER_MENU.
        /// </remarks>
        /// <param name="Usuario"> Recebe o usuario.</param>
        /// <returns> Retorna os menus do usuario.</returns>
        [Route("usuarioGeralMenu/{Usuario}")]
        [AcceptVerbsAttribute("GET")]
        public geralMenu[] GetDataMenu(int Usuario)
        {
            // The INNER JOIN drops GER_USUARIO_MENU rows whose MENU has no GER_MENU entry, so only
            // menus that have a description are listed.
            string sql = "SELECT " +
                         "GUM.EMPRESA EMPRESA, " +
                         "GUM.REVENDA REVENDA, " +
                         "GUM.MENU MENU, " +
                         "GME.DES_MENU DES_MENU " +
                         "FROM GER_USUARIO_MENU GUM " +
                         "INNER JOIN GER_MENU GME ON(GUM.MENU = GME.MENU) " +
                         "WHERE GUM.USUARIO =" + Usuario;

            // Overwrites dataSet; one geralMenu is built for each returned row.
            dataSet = Conexao.GetInstance().GetData(sql);

            geralMenu[] menus = new geralMenu[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                menus[i] = new geralMenu();

                // REVENDA, EMPRESA and MENU go through Int32.Parse and throw on NULL. DES_MENU
                // keeps its stored case, unlike the names upper-cased in the other endpoints.
                menus[i].revenda = Int32.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                menus[i].empresa = Int32.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                menus[i].des_menu = dataSet.Tables[0].Rows[i]["DES_MENU"].ToString();
                menus[i].menu = Int32.Parse(dataSet.Tables[0].Rows[i]["MENU"].ToString());
            }

            return menus;
        }

        /// <summary>
        /// Obtém os usuários da tabela ger_usuario
        /// </summary>
        /// <remarks>
        /// Retorna usuario e nome de todos os registros da tabela ger_usuario.
        /// </remarks>
        /// <returns>Lista de registros da tabela GER_USUARIO</returns>
        [Route("usuariosEnvioAlerta")]
        [AcceptVerbs("GET")]
        public cadastroUsuarioEnvioAlerta[] GetUsuariosEnvioAlerta()
        {

            // There is no WHERE clause, so every user is returned regardless of status, ATIVO or
            // BLOQUEADO.
            string sql = "select usuario, nome from ger_usuario ";

            List<cadastroUsuarioEnvioAlerta> usuarios = Conexao.GetInstance().ObterLista<cadastroUsuarioEnvioAlerta>(sql);

            // ObterLista yields a List, which is copied into an array to match the declared return
            // type.
            return usuarios.ToArray();
        }

        /// <summary>
        /// Obtém a assinatura do usuario.
        /// </summary>
        /// <remarks>
        /// Retorna a assinatura do usuário salva na tabela ger_usuario.
        /// </remarks>
        /// <param name="Usuario">Usuario.</param>
        /// <returns>Assinatura do usuario.</returns>
        [Route("ObtemAssinatura/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("GET")]
        public ActionResult<string> ObtemAssinatura(int Usuario)
        {
            try
            {
                // A new module is created per call, and ObtemAssinaturaUsuario's result becomes
                // the 200 body.
                UsuariosModulo user = new UsuariosModulo();
                return Ok(user.ObtemAssinaturaUsuario(Usuario));
            }
            catch (Exception erro)
            {
                // RetornaMensagemDeErro converts the exception into an ObjectResult. Its status
                // code is reused, or 500 when it carries none, and its Value becomes the response
                // body.
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Alterar assinatura do usuário.
        /// </summary>
        /// <remarks>
        /// Atualiza assinatura do usuário na tabela ger_usuario.
        /// </remarks>
        /// <param name="Usuario">Usuario.</param> 
        /// <param name="Assinatura">Assinatura.</param>
        /// <returns>Assinatura do usuario.</returns>
        [Route("AlteraAssinatura/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("PUT")]
        public ActionResult AlteraAssinatura(int Usuario, [FromBody] string Assinatura)
        {
            try
            {
                UsuariosModulo user = new UsuariosModulo();
                // Assinatura is bound with [FromBody], so the client sends it as a JSON string in
                // the request body rather than as form or route data.
                user.AlteraAssinaturaUsuario(Usuario, Assinatura);
                return Ok("Assinatura" + " alterado com sucesso!");
            }
            catch (Exception erro)
            {
                // Same mapping as ObtemAssinatura: the status comes from the ObjectResult, or 500
                // if it is absent.
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Obtem os menus de um usuario.
        /// </summary>
        /// <remarks>
        /// Obtem os menus de um usuario da tabela GER_USUARIO_MENU
        /// </remarks>
        /// <param name="Usuario">Usuario.</param>
        /// <returns>Validar se possui todos os Menus</returns>
        [Route("ObtemMenus/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("GET")]
        public ActionResult<UsuarioMenusModel> ObtemMenus(int Usuario)
        {
            try
            {
                UsuariosModulo user = new UsuariosModulo();

                // Whatever ObtemMenusUsuario returns for this user is wrapped in a 200 response.
                return Ok(user.ObtemMenusUsuario(Usuario));
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Obtem os menus de um usuario.
        /// </summary>
        /// <remarks>
        /// Obtem os menus de um usuario da tabela GER_USUARIO_MENU
        /// </remarks>
        /// <returns>Validar se possui todos os Menus</returns>
        [Route("ObtemMenusUsuarios")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("GET")]
        public ActionResult<List<CopiaMenuModel>> ObtemMenusUsuarios()
        {
            try
            {
                UsuariosModulo user = new UsuariosModulo();
                // There is no user parameter here; the module is asked for the menus of all users
                // in a single call.
                return Ok(user.ObtemMenusUsuarios());
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Obtem as empresas e revendas do usuario.
        /// </summary>
        /// <remarks>
        /// Obtem as empresas e revendas do usuario da tabela GER_USUARIO_REVENDA
        /// </remarks>
        /// <returns>Validar se possui todos as revendas</returns>
        [Route("EmpresaRevendaUsuario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("POST")]
        public ActionResult ObtemEmpresaRevendUsuario(GerUsuarioRevendaModulo pFiltro)
        {
            try
            {
                // A new GerUsuarioRevendaModulo runs the selection. The posted instance is only
                // the filter argument, not the object whose method is called.
                GerUsuarioRevendaModulo user = new GerUsuarioRevendaModulo();
                return (Ok(user.SelRegistroGerUsuarioRevenda(pFiltro)));
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Remove Menus de um usuario.
        /// </summary>
        /// <remarks>
        /// Remove Menus de um usuario da tabela GER_USUARIO_MENU.
        /// </remarks>
        /// <returns>Usuario excluído com sucesso</returns>
        [Route("RemoveMenus/{Usuario}/{Empresa}/{Revenda}/{Menu}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("DELETE")]
        public ActionResult RemoveMenus(int Usuario, int Empresa, int Revenda, int Menu)
        {
            try
            {
                UsuariosModulo remover = new UsuariosModulo();
                // The four route values are passed to RemoveMenuUsuario in route order, and the
                // module performs the deletion.
                remover.RemoveMenuUsuario(Usuario, Empresa, Revenda, Menu);
                return Ok("Menus" + " excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Cadastro de Menus de um usuario através de cópia.
        /// </summary>
        /// <remarks>
        /// Cadastro de Menus de um usuario através de cópia na tabela GER_USUARIO_MENU.
        /// </remarks>
        /// <param name="CopiaMenuParams">Listas dos Menus de origem.</param>
        /// <returns>Cadastro realizado com sucesso</returns>
        [Route("CopiaMenusUsuarios/{UsuarioOrigem}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("POST")]
        public ActionResult CopiaMenusUsuarios(CopiaMenusUsuarios CopiaMenuParams, int UsuarioOrigem)
        {
            try
            {
                UsuariosModulo alterar = new UsuariosModulo();
                // The source user comes from the route and the rest of the copy parameters come
                // from the body; CopiaMenus receives them in that order.
                alterar.CopiaMenus(UsuarioOrigem, CopiaMenuParams);
                return Ok("Menus do usuário" + " alterado com sucesso!");
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Cadastro de Menu de um usuario.
        /// </summary>
        /// <remarks>
        /// Cadastro de Menu de um usuario na tabela GER_USUARIO_MENU.
        /// </remarks>
        /// <param name="menu">Menu a ser incluído/alterado.</param>
        /// <returns>Cadastro realizado com sucesso</returns>
        [Route("CriaMenu/{usuario}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("POST")]
        public ActionResult CriaMenu(int usuario, [FromBody] GerUsuarioMenuModel menu)
        {
            try
            {
                UsuariosModulo alterar = new UsuariosModulo();
                // The body's Empresa, Revenda and Menu are cast to int inside the try. Any
                // exception from the casts or from AdicionaMenuUsuario goes through the same
                // ExceptionManager mapping.
                alterar.AdicionaMenuUsuario(usuario, (int)menu.Empresa, (int)menu.Revenda, (int)menu.Menu);
                return Ok("Menu do usuário" + " alterado com sucesso!");
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Atualiza de Menu de um usuario.
        /// </summary>
        /// <remarks>
        /// Atualiza de Menu de um usuario na tabela GER_USUARIO_MENU.
        /// </remarks>
        /// <param name="menu">Menu a ser incluído/alterado.</param>
        /// <returns>Cadastro realizado com sucesso</returns>
        [Route("AlteraMenu/{usuario}/{empresa}/{revenda}/{menu}/{menuAlt}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("PUT")]
        public ActionResult AlteraMenu(int usuario, int empresa, int revenda, int menu, int menuAlt)
        {
            try
            {
                UsuariosModulo alterar = new UsuariosModulo();
                // menu and menuAlt are passed side by side to AlteraMenuUsuario, together with
                // usuario, empresa and revenda from the route.
                alterar.AlteraMenuUsuario(usuario, empresa, revenda, menu, menuAlt);
                return Ok("Menu" + " alterado com sucesso!");
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }
        /// <summary>
        /// Obtém descrição do Menu.
        /// </summary>
        /// <remarks>
        /// Obtém descrição do Menu da tabela GER_MENU.
        /// </remarks>
        /// <param name="menu">Menu.</param>
        /// <returns>Descrição do menu.</returns>
        [Route("ObtemDescricaoMenu/{menu}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("GET")]
        public ActionResult<string> ObtemDescricaoMenu(int menu)
        {
            try
            {
                UsuariosModulo alterar = new UsuariosModulo();
                // The module's result for this menu id is returned as the 200 body.
                return Ok(alterar.ObtemDescricaoMenu(menu));
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }

        }

        /// <summary>
        /// Retorna os menus do usuario para copia
        /// </summary>
        /// <remarks>
        /// Retorna os menus do usuario para copia das tabelas ger_empresa, ger_revenda e ger_usuario_menu
        /// </remarks>
        /// <response code="200">
        /// {
        /// "registros": [
        ///  {
        ///   "hashKey": "d0122c1685e69c49841a4e83d9601b9c",
        ///   "values": [
        ///    "EMPRESA",
        ///    "REVENDA",
        ///    "MENU",
        ///    "DES_MENU"
        ///   ]
        ///  }
        /// ]
        /// }
        /// </response>
        [Route("CopiaMenusUsuariosRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("POST")]
        public ActionResult CopiaMenusUsuariosRevenda(GerUsuarioRevendaModulo pFiltro)
        {
            try
            {
                GerUsuarioRevendaModulo user = new GerUsuarioRevendaModulo();
                // Same shape as ObtemEmpresaRevendUsuario, but it calls SelRegistroCopiaMenus with
                // the posted filter on a fresh module.
                return (Ok(user.SelRegistroCopiaMenus(pFiltro)));
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        #region GrupoUsuario

        /// <summary>
        /// Insere/altera os dados na tabela GER_GRUPO (cadastro de Grupo de Usuário)
        /// </summary>
        /// <remarks>
        /// Insere/altera os dados na tabela GER_GRUPO (cadastro de Grupo de Usuário)
        /// </remarks>
        /// <returns> Dados em json</returns>
        [Route("InsereGrupo")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(GerGrupoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult IncluirGrupo(InsereGrupoModel model)
        {
            try
            {
                GerGrupoModulo gerGrupo = new GerGrupoModulo();

                // PostGerGrupo receives the posted model, and its return value is sent back as the
                // 200 body.
                return Ok(gerGrupo.PostGerGrupo(model));
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        /// <summary>
        /// Apaga um cadastro de Grupo de Usuário.
        /// </summary>
        /// <remarks>
        /// Apaga um cadastro de Grupo de Usuário.
        /// </remarks>        
        /// <returns>Exclusão de grupo.</returns>
        [Route("DeleteGrupo/{grupo}")]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbsAttribute("DELETE")]
        public ActionResult DeleteGrupo(int grupo)
        {
            try
            {
                GerGrupoModulo apagarGrupo = new GerGrupoModulo();
                // The group's removal is left to GerGrupoModulo.DeleteGrupo. Any failure, such as
                // a database constraint error, is mapped by ExceptionManager instead of producing
                // the success text.
                apagarGrupo.DeleteGrupo(grupo);
                return Ok("Grupo" + " excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                ObjectResult responseError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(responseError.StatusCode ?? 500, responseError.Value);
            }
        }

        #endregion

    }
}
