/*
 * Serves HTTP endpoints under the Cadastro prefix that read and write single settings of a user
 * row in ger_usuario, with one GET/PUT pair per settings tab and two existence checks against
 * ger_usuario_menu and ger_funcao_usuario. Each GET builds a SELECT through generateSelectSQL,
 * runs it with Conexao.GetInstance().GetData, stores the result in the dataSet property and maps
 * every row of the first table into a DTO array. Each PUT concatenates an UPDATE keyed by the
 * DTO's usuario and hands it to ManipulasiData, returning nothing. Several single-character
 * columns are translated to and from a boolean flag on the DTO, using the pairs 'M'/'A', 'L'/'A'
 * or 'S'/'N'.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.Controllers.Configuracao.Cadastro.Usuarios
{
    /// <summary>
    /// ApiController makes the complex-typed parameters of the PUT actions bind from the request
    /// body. The class-level Cadastro route is prefixed to every action route, so a read of tab 1
    /// for user 5 is GET Cadastro/usuarioGeralAutorizacao/5. The many Put overloads are told apart
    /// by their routes, not by their parameter types.
    /// </summary>
    [ApiController]
    [Route("Cadastro")]
    public class usuarioGeralController : ControllerBase
    {
        /// <summary>
        /// Holds the DataSet of the last query run by a GET action on this controller instance.
        /// Every GET overwrites it before reading from it, and the two permission checks at the end
        /// never touch it.
        /// </summary>
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// Builds a SELECT over ger_usuario filtered by the numeric user code, joining the column
        /// names with commas in the given order; an empty array selects every column instead.
        /// Example: campos {"USUARIO","LIMITE_CREDITO"} with Usuario 7 gives SELECT
        /// USUARIO,LIMITE_CREDITO FROM ger_usuario WHERE usuario = 7.
        /// </summary>
        private string generateSelectSQL(string[] campos, int Usuario)
        {

            string SQl = "SELECT ";
            // Starts empty so the first column gets no leading comma, and becomes a comma after
            // the first pass so every later column is separated.
            string virgula = "";
            if (campos.Length > 0)
            {

                for (int i = 0; i < campos.Length; i++)
                {
                    SQl = SQl + virgula + campos[i];
                    virgula = ",";
                }
            }
            else
            {
                SQl += "*";
            }

            // Usuario is an int, so the filter text is always a plain integer, possibly with a
            // minus sign.
            return SQl + " FROM ger_usuario WHERE usuario = " + (Usuario.ToString());
        }

        //Aba 1  
        [Route("usuarioGeralAutorizacao/{Usuario}")]
        [HttpGet]
        public autorizacaoUsuario[] GetAutorizacao(int Usuario)
        {
            // Returns one autorizacaoUsuario per row found for the user code; a code with no row
            // yields an empty array rather than an error.
            String Query;
            String[] campos = new string[] { "USUARIO", "TIPO_TELA_AUTORIZACAO" };
            Query = generateSelectSQL(campos, Usuario);

            autorizacaoUsuario[] usuarios;
            // GetData runs the SELECT and its DataSet replaces whatever the previous GET left in
            // dataSet; only Tables[0] is read afterwards.
            dataSet = Conexao.GetInstance().GetData(Query);
            // The array is sized to the row count so row i fills element i.
            usuarios = new autorizacaoUsuario[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                usuarios[i] = new autorizacaoUsuario();
                // Int32.Parse throws if USUARIO is empty or not an integer, which fails the whole
                // request.
                usuarios[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char TAutor;
                // Char.TryParse succeeds only for text of exactly one character, so a database
                // null (whose text is empty) or a longer value becomes null.
                usuarios[i].tipoTelaAutorizacao = Char.TryParse(dataSet.Tables[0].Rows[i]["TIPO_TELA_AUTORIZACAO"].ToString(), out TAutor) ? TAutor : null;
                // 'M' maps to true and 'A' to false. Any other value, including null or a
                // lowercase letter since no ToUpper is applied here, leaves autorizacao unset
                // while tipoTelaAutorizacao keeps the raw character.
                if (usuarios[i].tipoTelaAutorizacao.ToString() == "M")
                {
                    usuarios[i].autorizacao = true;
                }
                else if (usuarios[i].tipoTelaAutorizacao.ToString() == "A")
                {
                    usuarios[i].autorizacao = false;
                }
            }
            return usuarios;
        }

        [Route("usuarioGeralAutorizacao")]
        [HttpPut]
        public void PutAutorizacao(autorizacaoUsuario autorizacao)
        {
            // Writes 'M' for true and 'A' for false, the inverse of the mapping in GetAutorizacao.
            // Any value other than true or false runs no statement and leaves the row unchanged.
            if (autorizacao.autorizacao == true)
            {
                string query = "update ger_usuario set TIPO_TELA_AUTORIZACAO ='M' where usuario =" + autorizacao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (autorizacao.autorizacao == false)
            {
                string query = "update ger_usuario set TIPO_TELA_AUTORIZACAO ='A' where usuario =" + autorizacao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        //Aba 2 
        [Route("usuarioGeralSolicitacao/{Usuario}")]
        [HttpGet]
        public solicitacaoUsuario[] GetSolicitacao(int Usuario)
        {
            // Same read pattern as GetAutorizacao, applied to TIPO_TELA_SOLICITACAO.
            solicitacaoUsuario[] solicitacoes;
            String[] campos = new string[] { "USUARIO", "TIPO_TELA_SOLICITACAO" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            solicitacoes = new solicitacaoUsuario[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                solicitacoes[i] = new solicitacaoUsuario();
                solicitacoes[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char TSoli;
                // Text that is not exactly one character, such as a database null, becomes null.
                solicitacoes[i].tipoTelaSolicitacao = Char.TryParse(dataSet.Tables[0].Rows[i]["TIPO_TELA_SOLICITACAO"].ToString(), out TSoli) ? TSoli : null;
                // 'L' maps to true and 'A' to false; other values, lowercase included, leave
                // solicitacao unset.
                if (solicitacoes[i].tipoTelaSolicitacao.ToString() == "L")
                {
                    solicitacoes[i].solicitacao = true;
                }
                else if (solicitacoes[i].tipoTelaSolicitacao.ToString() == "A")
                {
                    solicitacoes[i].solicitacao = false;
                }
            }
            return solicitacoes;
        }

        [Route("usuarioGeralSolicitacao")]
        [HttpPut]
        public void PutSolicitac(solicitacaoUsuario solicitacao)
        {
            // Mirrors GetSolicitacao: true writes 'L', false writes 'A', and anything else issues
            // no update.
            if (solicitacao.solicitacao == true)
            {
                string query = "update ger_usuario set TIPO_TELA_SOLICITACAO ='L' where usuario =" + solicitacao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (solicitacao.solicitacao == false)
            {
                string query = "update ger_usuario set TIPO_TELA_SOLICITACAO ='A' where usuario =" + solicitacao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        //Aba 3
        [Route("usuarioGeralDescontos/{Usuario}")]
        [HttpGet]
        public descontoPermitido[] GetDesconto(int Usuario)
        {
            // Reads the general, MO and franquia discount percentages of the user into one
            // descontoPermitido per row.
            descontoPermitido[] desconto;
            String[] campos = new string[] { "USUARIO", "PCTDESC_PERMITIDO", "PCTDESC_PERMITIDO_MO", "PCTDESC_PERMITIDO_FRANQUIA" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            desconto = new descontoPermitido[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                desconto[i] = new descontoPermitido();
                desconto[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // PCTDESC_PERMITIDO goes through Int32.Parse, so every row must hold an integer
                // there and an empty value throws, whereas the MO and franquia columns below fall
                // back to null.
                desconto[i].percentualDescontoPermitido = Int32.Parse(dataSet.Tables[0].Rows[i]["PCTDESC_PERMITIDO"].ToString());
                int MO;
                // Int32.TryParse rejects empty text and text with a decimal separator, and both
                // cases become null.
                desconto[i].percentualDescontoPermitidoMO = Int32.TryParse(dataSet.Tables[0].Rows[i]["PCTDESC_PERMITIDO_MO"].ToString(), out MO) ? MO : null;
                int Fran;
                desconto[i].percentualDescontoPermitidoFranquia = Int32.TryParse(dataSet.Tables[0].Rows[i]["PCTDESC_PERMITIDO_FRANQUIA"].ToString(), out Fran) ? Fran : null;
            }
            return desconto;
        }

        /// <summary>
        /// Updates all three discount columns in one statement. The general percentage is
        /// concatenated directly, while the MO and franquia values are rendered through
        /// CNPUtils.ValorSQL for the database reported by Conexao.BancoDados().
        /// </summary>
        [Route("usuarioGeralDescontos")]
        [HttpPut]
        public void Put(descontoPermitido desconto)
        {
            //Integer to string na query
            string query = "update ger_usuario set PCTDESC_PERMITIDO =" + desconto.percentualDescontoPermitido + ",PCTDESC_PERMITIDO_MO=" + CNPUtils.ValorSQL(desconto.percentualDescontoPermitidoMO, Conexao.BancoDados())
            + ",PCTDESC_PERMITIDO_FRANQUIA=" + CNPUtils.ValorSQL(desconto.percentualDescontoPermitidoFranquia, Conexao.BancoDados()) + " where usuario = " + desconto.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 4 
        [Route("usuarioGeralLimiteCredito/{Usuario}")]
        [HttpGet]
        public limiteCreditoUsuario[] GetLimiteCredito(int Usuario)
        {

            // Reads LIMITE_CREDITO into one limiteCreditoUsuario per row.
            limiteCreditoUsuario[] limiteCreditos;
            String[] campos = new string[] { "USUARIO", "LIMITE_CREDITO" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            limiteCreditos = new limiteCreditoUsuario[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                limiteCreditos[i] = new limiteCreditoUsuario();
                limiteCreditos[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                int LimiteC;
                // Empty or non-integer text becomes null instead of throwing.
                limiteCreditos[i].limiteCredito = Int32.TryParse(dataSet.Tables[0].Rows[i]["LIMITE_CREDITO"].ToString(), out LimiteC) ? LimiteC : null;
            }
            return limiteCreditos;
        }

        /// <summary>
        /// Updates only LIMITE_CREDITO, whose SQL text comes from CNPUtils.ValorSQL with the
        /// configured database, the same helper used for the nullable discount columns.
        /// </summary>
        [Route("usuarioGeralLimiteCredito")]
        [HttpPut]
        public void Put(limiteCreditoUsuario limiteCreditos)
        {
            string query = "update ger_usuario set LIMITE_CREDITO=" + CNPUtils.ValorSQL(limiteCreditos.limiteCredito, Conexao.BancoDados()) + " where USUARIO =" + limiteCreditos.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 5 
        [Route("politicaPrecos")]
        [HttpGet]
        public politicaPrecos[] GetPoliticaVenda()
        {
            // Unlike the other tabs this takes no user code. It lists every non-null
            // POLITICA_VENDAPC across all users, one entry per row, so the same policy appears
            // once for each user who has it.
            politicaPrecos[] politica;
            string Query;
            Query = "select POLITICA_VENDAPC from ger_usuario where POLITICA_VENDAPC is not null";

            dataSet = Conexao.GetInstance().GetData(Query);
            politica = new politicaPrecos[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                politica[i] = new politicaPrecos();
                // Only politicaVendaPeca is filled; these entries carry no usuario.
                politica[i].politicaVendaPeca = dataSet.Tables[0].Rows[i]["POLITICA_VENDAPC"].ToString();
            }
            return politica;
        }

        /// <summary>
        /// Accepts and discards the body, so within this controller POLITICA_VENDAPC is only ever
        /// read, by GetPoliticaVenda.
        /// </summary>
        [Route("usuarioGeralPoliticaPrecos")]
        [HttpPut]
        public void Put(politicaPrecos politicaPrecos)
        {
            //Não salvar nada no banco
        }

        //Aba 6
        [Route("usuarioGeralPrecoDefault/{Usuario}")]
        [HttpGet]
        public precoDefaultAtendimentoBalcao[] GetPrecoDefault(int Usuario)
        {
            // Returns QUAL_VLR_DEFAULT as raw text for each row of the user.
            precoDefaultAtendimentoBalcao[] precoDefault;
            String[] campos = new string[] { "USUARIO", "QUAL_VLR_DEFAULT" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            precoDefault = new precoDefaultAtendimentoBalcao[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                precoDefault[i] = new precoDefaultAtendimentoBalcao();
                precoDefault[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // A database null comes back as an empty string, because DBNull's text is empty.
                precoDefault[i].precoDefault = dataSet.Tables[0].Rows[i]["QUAL_VLR_DEFAULT"].ToString();
            }
            return precoDefault;
        }

        [Route("usuarioGeralPrecoDefault")]
        [HttpPut]
        public void Put(precoDefaultAtendimentoBalcao precoDefault)
        {
            // A null precoDefault is written as an empty string, and each single quote is doubled
            // so it stays inside the SQL string literal instead of closing it. Example: O'X is
            // written as 'O''X'.
            string query = "update ger_usuario set QUAL_VLR_DEFAULT='" + (precoDefault.precoDefault ?? "").Replace("'", "''") + "' where USUARIO =" + precoDefault.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 9 
        [Route("usuarioGeralRamalTelefonico/{Usuario}")]
        [HttpGet]
        public ramalTelefonico[] GetTelRamal(int Usuario)
        {
            // Copies RAMAL_TELEFONICO as text into enderecoBuscaCentralTelefonica, one entry per
            // row of the user.
            ramalTelefonico[] ramal;
            String[] campos = new string[] { "USUARIO", "RAMAL_TELEFONICO" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            ramal = new ramalTelefonico[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                ramal[i] = new ramalTelefonico();
                ramal[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                ramal[i].enderecoBuscaCentralTelefonica = dataSet.Tables[0].Rows[i]["RAMAL_TELEFONICO"].ToString();
            }
            return ramal;
        }

        [Route("usuarioGeralRamalTelefonico")]
        [HttpPut]
        public void Put(ramalTelefonico ramal)
        {
            // Same quoting as the default price update: null becomes '' and single quotes are
            // doubled.
            string query = "update ger_usuario set RAMAL_TELEFONICO='" + (ramal.enderecoBuscaCentralTelefonica ?? "").Replace("'", "''") + "' where USUARIO =" + ramal.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 10
        [Route("usuarioGeralCliente/{Usuario}")]
        [HttpGet]
        public codigoCliente[] GetCliente(int Usuario)
        {
            // Reads the CLIENTE code linked to the user.
            codigoCliente[] codCliente;
            String[] campos = new string[] { "USUARIO", "CLIENTE" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            codCliente = new codigoCliente[dataSet.Tables[0].Rows.Count];


            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                codCliente[i] = new codigoCliente();
                codCliente[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                int Cod;
                // Empty or non-integer text becomes null instead of throwing.
                codCliente[i].cliente = Int32.TryParse(dataSet.Tables[0].Rows[i]["CLIENTE"].ToString(), out Cod) ? Cod : null;
            }

            return codCliente;
        }

        [Route("usuarioGeralCliente")]
        [HttpPut]
        public void Put(codigoCliente codCliente)
        {
            // The code is wrapped in quotes; when cliente is null the concatenation adds nothing,
            // so the statement sets CLIENTE = ''.
            string query = "update ger_usuario set CLIENTE ='" + codCliente.cliente + "' where USUARIO =" + codCliente.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 11  
        [Route("usuarioGeralUltimaDataSenha/{Usuario}")]
        [HttpGet]
        public ultimaDataSenha[] GetUltimaDataSenha(int Usuario)
        {
            // Reads DTA_ULT_TROCA_SENHA into one ultimaDataSenha per row of the user.
            ultimaDataSenha[] ultimaSenha;
            String[] campos = new string[] { "USUARIO", "DTA_ULT_TROCA_SENHA" };
            string Query;
            Query = generateSelectSQL(campos,Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            ultimaSenha = new ultimaDataSenha[dataSet.Tables[0].Rows.Count];

            var culture = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                ultimaSenha[i] = new ultimaDataSenha();
                ultimaSenha[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                // DateTime.Parse throws on empty text, so a null DTA_ULT_TROCA_SENHA fails the
                // whole request rather than yielding a missing value.
                ultimaSenha[i].ultimaSenha = DateTime.Parse(dataSet.Tables[0].Rows[i]["DTA_ULT_TROCA_SENHA"].ToString());
            }

            return ultimaSenha;
        }

        [Route("usuarioGeralUltimaDataSenha")]
        [HttpPut]
        public void Put(ultimaDataSenha ultimaSenha)
        {
            // Only day, month and year are written, so any time of day is dropped; the database
            // must accept a day/month/year literal in this position.
            string query = "update ger_usuario set DTA_ULT_TROCA_SENHA ='" + ultimaSenha.ultimaSenha.ToString("dd/MM/yyyy") + "' where USUARIO =" + ultimaSenha.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 12
        [Route("usuarioGeralAquisicaoDespesas/{Usuario}")]
        [HttpGet]
        public processoAquisicaoDespesas[] GetAquisicaoDespesas(int Usuario)
        {
            // Reads the maximum allowed expense as a nullable double and the approval flag for
            // other revendas as a nullable single character.
            processoAquisicaoDespesas[] aquisicao;
            String[] campos = new string[] { "USUARIO", "VAL_DESPESA_PERMITIDO", "APROVAR_DESPESA_OUTRA_REVENDA" };
            string Query;
            Query = generateSelectSQL(campos,Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            aquisicao = new processoAquisicaoDespesas[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                aquisicao[i] = new processoAquisicaoDespesas();
                aquisicao[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                double VlrDespPermi;
                // Empty or unparseable text becomes null rather than throwing.
                aquisicao[i].valorMaximoDespesaPermitido = Double.TryParse(dataSet.Tables[0].Rows[i]["VAL_DESPESA_PERMITIDO"].ToString(), out VlrDespPermi ) ? VlrDespPermi : null;
                char RevLogada;
                aquisicao[i].aprovarDespesaOutraRevenda = Char.TryParse(dataSet.Tables[0].Rows[i]["APROVAR_DESPESA_OUTRA_REVENDA"].ToString(), out RevLogada) ? RevLogada : null;
            }
            return aquisicao;
        }

        [Route("usuarioGeralAquisicaoDespesas")]
        [HttpPut]
        public void Put(processoAquisicaoDespesas aquisicao)
        {
            // When aprovarDespesaOutraRevenda is null its ToString() is empty, so the column is
            // set to ''; quotes are doubled as in the other text updates, and the expense limit
            // goes through CNPUtils.ValorSQL.
            string query = "update ger_usuario set APROVAR_DESPESA_OUTRA_REVENDA ='" + aquisicao.aprovarDespesaOutraRevenda.ToString().Replace("'", "''")
            + "',VAL_DESPESA_PERMITIDO =" + CNPUtils.ValorSQL(aquisicao.valorMaximoDespesaPermitido, Conexao.BancoDados()) + " where USUARIO =" + aquisicao.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 13
        [Route("usuarioGeralTipoConsultaFI/{Usuario}")]
        [HttpGet]
        public tipoConsultaFI[] GetTipoConsulta(int Usuario)
        {
            // Returns TIPO_CONSULTA_FI as the raw single character with no boolean translation.
            tipoConsultaFI[] consultaFI;
            String[] campos = new string[] { "USUARIO", "TIPO_CONSULTA_FI" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            consultaFI = new tipoConsultaFI[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                consultaFI[i] = new tipoConsultaFI();
                consultaFI[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char tipoConsulta;
                consultaFI[i].tipoConsulta = Char.TryParse(dataSet.Tables[0].Rows[i]["TIPO_CONSULTA_FI"].ToString(), out tipoConsulta) ? tipoConsulta : null;
            }
            return consultaFI;
        }

        [Route("usuarioGeralTipoConsultaFI")]
        [HttpPut]
        public void Put(tipoConsultaFI consultaFI)
        {
            // A null tipoConsulta gives empty text, so the column is set to ''.
            string query = "update ger_usuario set TIPO_CONSULTA_FI ='" + consultaFI.tipoConsulta.ToString().Replace("'", "''") + "' where USUARIO =" + consultaFI.usuario;
            Conexao.GetInstance().ManipulasiData(query);
        }

        //Aba 14
        [Route("usuarioGeralMostrarMensagemChave/{Usuario}")]
        [HttpGet]
        public mostrarMensagemChave[] GetMostrarMensagem(int Usuario)
        {
            // Reads the key-message flag and its TEMPO_MAXIMO value for the user.
            mostrarMensagemChave[] msgChave;
            String[] campos = new string[] { "USUARIO", "TEMPO_MAXIMO", "MOSTRAR_MSG_CHAVE" };
            string Query;
            Query = generateSelectSQL(campos,Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            msgChave = new mostrarMensagemChave[dataSet.Tables[0].Rows.Count];


            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                msgChave[i] = new mostrarMensagemChave();
                msgChave[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());

                char MostrarMsg;
                // The column is uppercased before parsing, so a stored 's' or 'n' maps the same
                // way as 'S' or 'N'.
                msgChave[i].mostrarMsgChave = Char.TryParse(dataSet.Tables[0].Rows[i]["MOSTRAR_MSG_CHAVE"].ToString().ToUpper(), out MostrarMsg) ? MostrarMsg : null;
                int RespMinuto;
                // TEMPO_MAXIMO becomes null when empty or not an integer.
                msgChave[i].tempoMaximo = Int32.TryParse(dataSet.Tables[0].Rows[i]["TEMPO_MAXIMO"].ToString(), out RespMinuto) ? RespMinuto : null;
                // 'S' maps to true and 'N' to false; anything else leaves mostraMsgChave unset
                // while mostrarMsgChave still carries the raw character.
                if (msgChave[i].mostrarMsgChave.ToString() == "S")
                {
                    msgChave[i].mostraMsgChave = true;
                }

                else if (msgChave[i].mostrarMsgChave.ToString() == "N")
                {
                    msgChave[i].mostraMsgChave = false;
                }
            }

            return msgChave;
        }

        [Route("usuarioGeralMostrarMensagemChave")]
        [HttpPut]
        public void Put(mostrarMensagemChave msgChave)
        {
            // Writes the flag and TEMPO_MAXIMO in one statement: true stores 'S', false stores
            // 'N'. Any other flag value skips the update, so the time value is not saved either.
            if (msgChave.mostraMsgChave == true)
            {
                string query = "update ger_usuario set MOSTRAR_MSG_CHAVE ='S' ,TEMPO_MAXIMO =" + msgChave.tempoMaximo + " where USUARIO =" + msgChave.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (msgChave.mostraMsgChave == false)
            {
                string query = "update ger_usuario set MOSTRAR_MSG_CHAVE ='N' ,TEMPO_MAXIMO =" + msgChave.tempoMaximo + " where USUARIO =" + msgChave.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        //Aba 15
        [Route("usuarioGeralEnviaMKT/{Usuario}")]
        [HttpGet]
        public enviaMKT[] GetMkt(int Usuario)
        {
            // Reads ENVIA_CORREIO_MKT_PERSEGUICAO for the user and translates it to a boolean.
            enviaMKT[] envia;
            String[] campos = new string[] { "USUARIO", "ENVIA_CORREIO_MKT_PERSEGUICAO" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            envia = new enviaMKT[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                envia[i] = new enviaMKT();
                envia[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char envCorMKT;
                // Uppercased before parsing, so lowercase stored flags still map.
                envia[i].enviarCorreioMKT = Char.TryParse(dataSet.Tables[0].Rows[i]["ENVIA_CORREIO_MKT_PERSEGUICAO"].ToString().ToUpper(), out envCorMKT) ? envCorMKT : null;
                // 'S' maps to true and 'N' to false; other values leave enviaCorreioMKT unset.
                if (envia[i].enviarCorreioMKT.ToString() == "S")
                {
                    envia[i].enviaCorreioMKT = true;
                }

                else if (envia[i].enviarCorreioMKT.ToString() == "N")
                {
                    envia[i].enviaCorreioMKT = false;
                }
            }

            return envia;
        }

        [Route("usuarioGeralEnviaMKT")]
        [HttpPut]
        public void Put(enviaMKT envia)
        {
            // true writes 'S', false writes 'N', and any other value issues no update.
            if (envia.enviaCorreioMKT == true)
            {
                string query = "update ger_usuario set ENVIA_CORREIO_MKT_PERSEGUICAO ='S'  where USUARIO =" + envia.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (envia.enviaCorreioMKT == false)
            {
                string query = "update ger_usuario set ENVIA_CORREIO_MKT_PERSEGUICAO ='N'  where USUARIO =" + envia.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        //Aba 16
        [Route("usuarioGeralRecebeAcaoCorretiva/{Usuario}")]
        [HttpGet]
        public acaoCorretiva[] GetAcaoCorretiva(int Usuario)
        {
            // Reads RECEBE_ACAO_CORRETIVA for the user and translates it to a boolean.
            acaoCorretiva[] acao;
            String[] campos = new string[] { "USUARIO", "RECEBE_ACAO_CORRETIVA" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            acao = new acaoCorretiva[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                acao[i] = new acaoCorretiva();
                acao[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char acaoCore;
                // Uppercased before parsing, so a lowercase 's' or 'n' is accepted.
                acao[i].acaoC = Char.TryParse(dataSet.Tables[0].Rows[i]["RECEBE_ACAO_CORRETIVA"].ToString().ToUpper(), out acaoCore) ? acaoCore : null;
                // 'S' maps to true and 'N' to false; other values leave acaoCor unset while acaoC
                // keeps the raw character.
                if (acao[i].acaoC.ToString() == "S")
                {
                    acao[i].acaoCor = true;
                }
                else if (acao[i].acaoC.ToString() == "N")
                {
                    acao[i].acaoCor = false;
                }
            }

            return acao;
        }

        [Route("usuarioGeralRecebeAcaoCorretiva")]
        [HttpPut]
        public void Put(acaoCorretiva acao)
        {
            // true writes 'S', false writes 'N', and any other value leaves the row unchanged.
            if (acao.acaoCor == true)
            {
                string query = "update ger_usuario set RECEBE_ACAO_CORRETIVA ='S'  where USUARIO =" + acao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (acao.acaoCor == false)
            {
                string query = "update ger_usuario set RECEBE_ACAO_CORRETIVA ='N'  where USUARIO =" + acao.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        //Aba 17
        [Route("usuarioGeralSessaoUnica/{Usuario}")]
        [HttpGet]
        public utilizarSessaoUnica[] GetSessaoUnica(int Usuario)
        {
            // Reads UTILIZAR_SESSAO_UNICA for the user and translates it to a boolean.
            utilizarSessaoUnica[] sessaoUnica;
            String[] campos = new string[] { "USUARIO", "UTILIZAR_SESSAO_UNICA" };
            string Query;
            Query = generateSelectSQL(campos, Usuario);

            dataSet = Conexao.GetInstance().GetData(Query);
            sessaoUnica = new utilizarSessaoUnica[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                sessaoUnica[i] = new utilizarSessaoUnica();
                sessaoUnica[i].usuario = Int32.Parse(dataSet.Tables[0].Rows[i]["USUARIO"].ToString());
                char sessaoU;
                // Uppercased before parsing, so a lowercase 's' or 'n' is accepted.
                sessaoUnica[i].sessaoUnica = Char.TryParse(dataSet.Tables[0].Rows[i]["UTILIZAR_SESSAO_UNICA"].ToString().ToUpper(), out sessaoU) ? sessaoU : null;
                // 'S' maps to true and 'N' to false; other values leave sessaoUni unset.
                if (sessaoUnica[i].sessaoUnica.ToString() == "S")
                {
                    sessaoUnica[i].sessaoUni = true;
                }

                else if (sessaoUnica[i].sessaoUnica.ToString() == "N")
                {
                    sessaoUnica[i].sessaoUni = false;
                }
            }
            return sessaoUnica;
        }

        [Route("usuarioGeralSessaoUnica")]
        [HttpPut]
        public void Put(utilizarSessaoUnica sessaoUnica)
        {
            // true writes 'S', false writes 'N', and any other value issues no update.
            if (sessaoUnica.sessaoUni == true)
            {
                string query = "update ger_usuario set UTILIZAR_SESSAO_UNICA ='S'  where USUARIO =" + sessaoUnica.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
            else if (sessaoUnica.sessaoUni == false)
            {
                string query = "update ger_usuario set UTILIZAR_SESSAO_UNICA ='N'  where USUARIO =" + sessaoUnica.usuario;
                Conexao.GetInstance().ManipulasiData(query);
            }
        }

        /**
        Obter Permissão do Menu USUARIO !!!!
        */
        [Route("obterPermissaoMenuUsuario/{Usuario, Empresa, Revenda, Menu}")]
        [HttpGet]
        public Boolean getObterPermissaoMenuUsuario(int Usuario, int Empresa, int Revenda, int Menu)
        {
            // Filters ger_usuario_menu on all four codes at once.
            string SQL = "Select menu from ger_usuario_menu where empresa = " + Empresa + "   and revenda = " + Revenda + "   and usuario = " + Usuario + "   and menu    = " + Menu;

            // True when at least one row matches the empresa, revenda, usuario and menu
            // combination; duplicate rows still give true and no row gives false.
            return Conexao.GetInstance().GetData(SQL).Tables[0].Rows.Count > 0;
        }
        // FIM da Obter Permissão do Menu USUARIO!!!!

        /**
       Obter USUÁRIO POSSUI FUNCAO !!!!
       */
        [Route("obterUsuarioPossuiFuncao/{Usuario}/Funcao{Funcao}")]
        [HttpGet]
        public Boolean getObterUsuarioPossuiFuncao(int Usuario, int Funcao)
        {
            // Looks up the pair in ger_funcao_usuario; with the route template a call looks like
            // GET Cadastro/obterUsuarioPossuiFuncao/5/Funcao3.
            string SQL = "Select funcao from ger_funcao_usuario where usuario = " + Usuario + "   and funcao = " + Funcao;

            // True when at least one row links the user to the function, false when none does.
            return Conexao.GetInstance().GetData(SQL).Tables[0].Rows.Count > 0;
        }
        // FIM da Obter USUÁRIO POSSUI FUNCAO!!!!
    }
}
