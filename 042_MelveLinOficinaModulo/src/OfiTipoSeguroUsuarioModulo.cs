/*
 * Manages the links between insurance types and users in OFI_TIPO_SEGURO_USUARIO, each link
 * carrying a maintenance permission flag. Plain reads go through the Conexao singleton. The two
 * dialog helpers build a SelRegistro, run it and return it. Selecionados holds the chosen users as
 * records separated by "<|>", each record being a user id and a flag separated by "§".
 * SelRegistroUsuarioTipoSeguro overlays those flags onto the dialog grid, and
 * UpdateTipoSeguroUsuario rewrites the stored links for TipoSeguro from the same string.
 */
#region Usings
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using System.Transactions;
using MelveLin.Geral;

#endregion

namespace MelveLin.Oficina.Modulo
{
    public class OfiTipoSeguroUsuarioModulo : BuscaSelRegistro
    {
        #region Propertys

        /// <summary>
        /// This is the type the user dialog filters on, and the key whose links
        /// UpdateTipoSeguroUsuario deletes and reinserts.
        /// </summary>
        public int TipoSeguro { get; set; }
        #endregion

        public List<OfiTipoSeguroUsuarioModel> GetOfiTipoSeguroUsuario()
        {
            // No clause is appended, so every link of every type is returned.
            string cSQL = GetSelectString();
            return Conexao.GetInstance().ObterLista<OfiTipoSeguroUsuarioModel>(cSQL);
        }

        private static string GetSelectString()
        => @"select  
                        TIPO_SEGURO as TipoSeguro,
                        USUARIO as Usuario,
                        PERMISSAO_MANUTENCAO as PermisaoManutencao
                    from OFI_TIPO_SEGURO_USUARIO ";

        public List<SeguroUsuarioLogin> GetSeguroUsuarioLogin(int TipoSeguro)
        {
            // The inner join drops any link whose user has no GER_USUARIO row. Rows come back
            // ordered by user id.
            string cSQL = $@"select
                                    T.TIPO_SEGURO as TipoSeguro,
                                    T.USUARIO Usuario,
                                    T.PERMISSAO_MANUTENCAO as PermissaoManutencao, 
                                    U.LOGIN as Login
                                from OFI_TIPO_SEGURO_USUARIO T, GER_USUARIO U 
                                where T.USUARIO = U.USUARIO and T.TIPO_SEGURO = {TipoSeguro} order by T.USUARIO";
            return Conexao.GetInstance().ObterLista<SeguroUsuarioLogin>(cSQL);
        }





        public static SelRegistro SelRegistroUsuarioTipoSeguro(OfiTipoSeguroUsuarioModulo pFiltro)
        {
            SelRegistro pSelRegistro = new SelRegistro
            {
                fCaption = "Selecione os Usuários",
                fChaveTipoString = false,
                fSeparadorCampo = "§",
                fSeparadorRegistro = "<|>",
                fCampoChave = "Usuário;Manut;Login",
                Colunas = new string[] { "Login", "Usuário", "Manut" },
                fCommandText = $@"SELECT 
                                            U.LOGIN, 
                                            U.USUARIO, 
                                            coalesce(T.PERMISSAO_MANUTENCAO,'N') PERMISSAO_MANUTENCAO
                                        FROM GER_USUARIO U
                                                LEFT OUTER JOIN OFI_TIPO_SEGURO_USUARIO T
                                                ON (T.USUARIO = U.USUARIO AND TIPO_SEGURO = {pFiltro.TipoSeguro})
                                        WHERE U.USUARIO >= 0
                                        AND U.ATIVO = 'S' ORDER BY U.USUARIO",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            pSelRegistro.execute();


            // After the query runs, the flags already chosen in Selecionados replace the stored
            // flags shown in the grid.
            if (pFiltro.Selecionados != null)
            {
                string cUsu = "";
                string[] cResul = null;
                int nNova = 0;
                foreach (string xx in pFiltro.Selecionados.Split("<|>"))
                {
                    cUsu = pSelRegistro.FTClientDataSet.DataSet.Tables[0].Rows[0][1].ToString();
                    cResul = xx.Split('§');
                    nNova = 0;
                    // nNova counts only rows that do not match, so until a row matches in this
                    // pass it equals the current row's index. Example: for record "5§S" with user
                    // 5 at index 2, rows 0 and 1 miss, nNova is 2, and row 2 column 2 becomes "S".
                    foreach (DataRow regs in pSelRegistro.FTClientDataSet.DataSet.Tables[0].Rows)
                    {
                        if (regs[1].ToString() == cResul[0].ToString())
                        {
                            pSelRegistro.FTClientDataSet.DataSet.Tables[0].Rows[nNova][2] = cResul[1].ToString();
                        }
                        else
                        {
                            nNova++;
                        }
                    }
                }
            }
            return pSelRegistro;
        }

        /// <summary>
        /// Replaces every link for the type: a delete, then one insert per record. The two run in
        /// one transaction, so a failing insert rolls the delete back. A
        /// null Selecionados throws before anything is deleted.
        /// </summary>
        public void UpdateTipoSeguroUsuario(OfiTipoSeguroUsuarioModulo pFiltro)
        {
            string[] cUsuarios = pFiltro.Selecionados.Split("<|>");
            string[] cResult = new string[2];

            // A fresh Conexao is used instead of the singleton, so the transaction runs on its own
            // connection. The finally block closes that connection after either the commit or the
            // rollback.
            Conexao conexao = new Conexao();
            conexao.IniciaTransacao();
            try
            {
                string cSql = $@"delete from OFI_TIPO_SEGURO_USUARIO
                                        where TIPO_SEGURO = {pFiltro.TipoSeguro}";
                conexao.ManipulasiData(cSql);

                foreach (string x in cUsuarios)
                {
                    cResult = x.Split('§');
                    // A record with no "§", such as the empty one left by a trailing separator, is
                    // skipped. The user id must parse as an int, or int.Parse throws and the delete
                    // is rolled back.
                    if (cResult.Length != 1)
                    {
                        // Example: with TipoSeguro 3, the record "12§S" inserts (3, 12, 'S').
                        // Single quotes in the flag are doubled so the literal stays closed.
                        cSql = $@"insert into OFI_TIPO_SEGURO_USUARIO
                                        (TIPO_SEGURO,
                                         USUARIO,
                                         PERMISSAO_MANUTENCAO)
                                    values 
                                        ({pFiltro.TipoSeguro},{int.Parse(cResult[0])},'{cResult[1].Replace("'", "''")}')";
                        conexao.ManipulasiData(cSql);
                    }
                }
                conexao.FazCommit();
            }
            catch
            {
                conexao.FazRollback();
                // A bare "throw" rethrows the original exception after the rollback, keeping its
                // stack trace.
                throw;
            }
            finally
            {
                conexao.FechaConexao();
            }
        }

        public SelRegistro SelRegistroTipoSeguroCobertura(SelRegistroTipoSeguroCobertura pFiltro)
        {
            // Lists only the types on which pFiltro.Usuario holds PERMISSAO_MANUTENCAO 'S'. A user
            // with no such link gets an empty list.
            string cSql = $@"select TP.TIPO_SEGURO as Tipo,
                                   TP.DES_TIPO_SEGURO as Descrição
                              from OFI_TIPO_SEGURO_USUARIO TS inner join OFI_TIPO_SEGURO TP on (TP.TIPO_SEGURO = TS.TIPO_SEGURO)
                             where TS.PERMISSAO_MANUTENCAO = 'S'
                               and TS.USUARIO = {pFiltro.Usuario}";
            SelRegistro SelRegistroTipoSeguroCobertura = new SelRegistro();
            SelRegistroTipoSeguroCobertura.fChaveTipoString = false;
            SelRegistroTipoSeguroCobertura.fCampoChave = "Tipo";
            SelRegistroTipoSeguroCobertura.fCaption = "Selecione um registro";
            // These separators differ from the user dialog's "§" and "<|>". Anything that parses
            // this dialog's selection must split on "." and ",".
            SelRegistroTipoSeguroCobertura.fSeparadorCampo = ".";
            SelRegistroTipoSeguroCobertura.fSeparadorRegistro = ",";
            SelRegistroTipoSeguroCobertura.Colunas = new string[] { "Tipo", "Descrição" };
            SelRegistroTipoSeguroCobertura.fCommandText = cSql;
            SelRegistroTipoSeguroCobertura.fIndice = 0;
            // Only one type can be picked, and it is keyed by the numeric "Tipo" column.
            SelRegistroTipoSeguroCobertura.fMultiplaEscolha = false;
            SelRegistroTipoSeguroCobertura.execute();

            return SelRegistroTipoSeguroCobertura;
        }
    }

}
