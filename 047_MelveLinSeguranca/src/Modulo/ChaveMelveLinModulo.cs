/*
 * Reads a company's release key from GER_EMPRESA and turns it into the list of product codes it
 * enables. It also validates keys against a CNPJ root, a date and a branch count, and reports
 * licence and logged-in-user counts. The static checks (ProdutoLiberado,
 * VerificaProdutoLiberadoSemEmpresa and ListaModulosContratados) fetch the key through the shared
 * Conexao instance and hand it to ProdutosChave. ProdutosChave takes characters from fixed
 * positions, reads them as hex bytes and maps each set bit to a code. ChaveValida reuses
 * ProdutosChave after a check-digit test, then derives a start date, a CNPJ sum, a branch count
 * and an expiry from the remaining positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Seguranca.Modulo {
    /// <summary>
    ///     Classe de manipulacao da chave do melvelin.
    /// </summary>
    public class ChaveMelveLinModulo {
        /// <summary>
        /// The {0} placeholder is filled by string.Format with the company number, which is an int
        /// in every caller here, so only its decimal text is inserted.
        /// </summary>
        private const string SqlBuscaChaveProdutos = "select GEM.CHAVE_LIBERACAO from GER_EMPRESA GEM where GEM.EMPRESA = {0}";

        [DllImport("LibraryApollo.dll", CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Ansi, EntryPoint = "DLL_RetornaNumeroLicencas")]
        private static extern int DLL_RetornaNumeroLicencas(
            [MarshalAs(UnmanagedType.BStr)] string Cnpj,
            [MarshalAs(UnmanagedType.BStr)] string chave);

        /// <summary>
        /// Verificar se um determinado Produto esta licenciado
        /// </summary>
        /// <param name="lEmpresa">
        /// Empresa a ser verificada
        /// </param>
        /// <param name="Produto">
        /// Código do Produto a ser verificado
        /// </param>
        /// <param name="setInternal">
        /// Determina se esta sendo utilizado através da web api.
        /// </param>
        /// <returns>
        /// Um <see cref="bool"/>. 
        /// True = Produto Licenciado.
        /// </returns>
        public static bool ProdutoLiberado(int lEmpresa, string Produto, bool setInternal = false) {
            // For web API use, the flag is set on the shared Conexao instance before querying.
            // This method only ever sets it to true and never clears it, so later work on that
            // instance still sees it.
            if (setInternal) {
                Conexao.GetInstance().setInternal(true);
            }

            string sql = string.Format(SqlBuscaChaveProdutos, lEmpresa);
            string lChaveDB = Conexao.GetInstance().GetScalar<string>(sql);
            
            // A null, empty or whitespace key means no product is licensed. Returning here also
            // keeps an empty string away from ProdutosChave, which indexes fixed positions and
            // would go out of range.
            if (string.IsNullOrWhiteSpace(lChaveDB)) {
                return false;
            }
            
            var lista = new ChaveMelveLinModulo().ProdutosChave(lChaveDB);

            if (lista == null) {
                return false;
            }

            // The match is exact and case-sensitive against codes such as "AUT" that ProdutosChave
            // produces.
            return lista.Contains(Produto);
        }

        /// <summary>
        /// Verificar se um determinado Produto esta licenciado
        /// </summary>
        /// <param name="Produto">
        /// Código do Produto a ser verificado
        /// </param>
        /// <param name="setInternal">
        /// Determina se esta sendo utilizado através da web api.
        /// </param>
        /// <returns>
        /// Um <see cref="bool"/>. 
        /// True = Produto Licenciado.
        /// </returns>
        public static bool VerificaProdutoLiberadoSemEmpresa(string Produto, bool setInternal = false) {
            // This follows the same flow as ProdutoLiberado, but the query below has no WHERE
            // clause. The key checked is whatever single value GetScalar yields from GER_EMPRESA,
            // not one chosen by company.
            if (setInternal) {
                Conexao.GetInstance().setInternal(true);
            }

            string sql = "select GEM.CHAVE_LIBERACAO from GER_EMPRESA GEM";
            string lChaveDB = Conexao.GetInstance().GetScalar<string>(sql);

            if (string.IsNullOrWhiteSpace(lChaveDB)) {
                return false;
            }

            var lista = new ChaveMelveLinModulo().ProdutosChave(lChaveDB);

            if (lista == null) {
                return false;
            }

            return lista.Contains(Produto);
        }

        /// <summary>
        /// Lista os Modulos Contratados.
        /// </summary>
        /// <param name="lEmpresa">
        /// Empresa a ser retornada a lista de módulos.
        /// </param>
        /// <returns>
        /// Um <see cref="List{T}"/> de <see cref="string"/> .
        /// Lista de modulos contratados.
        /// </returns>
        public static List<string> ListaModulosContratados(int lEmpresa) {
            // Unlike ProdutoLiberado, a null or empty key gives null instead of false or an empty
            // list, so callers must check for null. A whitespace-only key passes IsNullOrEmpty and
            // goes on to ProdutosChave.
            string sql = string.Format(SqlBuscaChaveProdutos, lEmpresa);
            string lChaveDB = Conexao.GetInstance().GetScalar<string>(sql);
            if (!string.IsNullOrEmpty(lChaveDB))
                return new ChaveMelveLinModulo().ProdutosChave(lChaveDB);
            return null;
        }
        
        /// <summary>
        /// CNPJ and key always come from company 1 and reseller 1. NUMERO_LICENCA, however, is a
        /// subquery summing LICENCAS over every GER_REVENDA row, with null counts turned into 0 by
        /// COALESCE.
        /// </summary>
        private const string sqlBuscaChave = @"select GER.CNPJ, GEM.CHAVE_LICENCA, 
                                        (SELECT sum(COALESCE (LICENCAS, 0)) FROM GER_REVENDA) AS NUMERO_LICENCA 
                                        from GER_EMPRESA GEM 
                                        inner join GER_REVENDA GER on (GEM.EMPRESA = GER.EMPRESA) 
                                        where GER.EMPRESA = 1 
                                        and GER.REVENDA = 1";

        /// <summary>
        ///     Gets datasql.
        /// </summary>
        public DataSet datasql { get; private set; }

        /// <summary>
        ///     Gets datasqlCount.
        /// </summary>
        public DataSet datasqlCount { get; private set; }

        /// <summary>
        ///     Gets dataSet.
        /// </summary>
        public DataSet dataSet { get; private set; }

        /// <summary>
        /// Gets número de Licenças Contratadas .
        /// </summary>
        /// <returns>
        /// Um <see cref="ChaveMelveLinModel"/> Model com o resultado. 
        /// </returns>
        public ChaveMelveLinModel RetornaNumeroLicenca() {
            ChaveMelveLinModel MODEL = new ChaveMelveLinModel();

            // Counts distinct users in GER_SESSAO_USUARIO, so a user with several sessions is
            // counted once.
            var lQry = @"select count(*) AS QTD_USUARIO from (select distinct USUARIO from GER_SESSAO_USUARIO) A";
            datasqlCount = Conexao.GetInstance().GetData(lQry);
            // Both results are kept in the public properties datasqlCount and datasql, replacing
            // any earlier values.
            datasql = Conexao.GetInstance().GetData(sqlBuscaChave);
            // Reads the first row of each result as text and parses it. Rows[0] needs at least one
            // row, and int.Parse throws FormatException when the value is DBNull (empty text) or
            // not numeric.
            int _NumeroDeLicenca = int.Parse(datasql.Tables[0].Rows[0]["NUMERO_LICENCA"].ToString());
            int _QtdUsuariosLogados = int.Parse(datasqlCount.Tables[0].Rows[0]["QTD_USUARIO"].ToString());
            MODEL.NumeroLicencas = _NumeroDeLicenca;
            MODEL.NumeroUsuariosLogados = _QtdUsuariosLogados;
            return MODEL;
        }

        /// <summary>
        /// Pesquisa Usuários Logados.
        /// </summary>
        /// <returns>
        /// um <see cref="UsuariosModel"/> com dados de Login e Nome.
        /// </returns>
        public UsuariosModel[] RetornaUsuariosLogados() {
            // DISTINCT on name and login collapses several sessions of one user into a single
            // entry. Users with no session row are left out by the inner join.
            var lQry = @"select DISTINCT gu.nome AS NOME, 
                            gu.login AS LOGIN 
                            from ger_sessao_usuario gsu 
                            inner join ger_usuario gu on (gu.usuario = gsu.usuario)";
            dataSet = Conexao.GetInstance().GetData(lQry);

            // The array is sized to the row count, so no sessions gives an empty array, not null.
            // Each entry is filled from the row with the same index, and the result is also kept
            // in the dataSet property.
            int lRows = dataSet.Tables[0].Rows.Count;
            UsuariosModel[] mUsuarios = new UsuariosModel[lRows];

            for (int i = 0; i < lRows; i++) {
                mUsuarios[i] = new UsuariosModel();
                mUsuarios[i].nome = dataSet.Tables[0].Rows[i]["NOME"].ToString();
                mUsuarios[i].login = dataSet.Tables[0].Rows[i]["LOGIN"].ToString();
            }

            return mUsuarios;
        }

        /// <summary>
        /// The produtos chave.
        /// </summary>
        /// <param name="PChave">
        /// The p chave.
        /// </param>
        public List<string> ProdutosChave(string PChave) {
            // Expects a key of at least 27 characters, or 40 for the long form; a shorter string
            // throws IndexOutOfRangeException. Length and hex content are not validated here.
            var lind = new List<string>();
            
            // Builds a 16-character hex string (8 bytes) from fixed positions, in the listed
            // order: position 0, then 5, 11, 14 and so on. This must stay the same permutation as
            // lMdl in ChaveValida.
            var lChave = PChave[0]
                         + PChave[5].ToString() + PChave[11].ToString() + PChave[14].ToString() + PChave[18].ToString()
                         + PChave[23].ToString() + PChave[3].ToString() + PChave[7].ToString() + PChave[12].ToString()
                         + PChave[16].ToString() + PChave[21].ToString() + PChave[25].ToString() + PChave[9].ToString()
                         + PChave[19].ToString() + PChave[1].ToString() + PChave[26].ToString();

            // The 40-character form appends positions 27 to 38 in order, giving 28 hex characters
            // (14 bytes). Positions 2, 4, 6, 8, 10, 13, 15, 17, 20, 22, 24 and 39 are not used
            // here; ChaveValida reads them for the dates, CNPJ check, branch count and check
            // digit.
            if (PChave.Length == 40) {
                lChave = lChave + PChave[27].ToString() + PChave[28].ToString() + PChave[29].ToString() +
                         PChave[30].ToString() + PChave[31].ToString() + PChave[32].ToString() + PChave[33].ToString()
                         + PChave[34].ToString() + PChave[35].ToString() + PChave[36].ToString() + PChave[37].ToString() +
                         PChave[38].ToString();
            }

            // Each pair of characters is read as a hex number with HexToInt, giving one byte
            // value, for example "2A" as 42.
            var lPrm1 = CNPUtils.Copy(lChave, 0, 2).HexToInt();
            var lPrm2 = CNPUtils.Copy(lChave, 2, 2).HexToInt();
            var lPrm3 = CNPUtils.Copy(lChave, 4, 2).HexToInt();
            var lPrm4 = CNPUtils.Copy(lChave, 6, 2).HexToInt();
            var lPrm5 = CNPUtils.Copy(lChave, 8, 2).HexToInt();
            var lPrm6 = CNPUtils.Copy(lChave, 10, 2).HexToInt();
            var lPrm7 = CNPUtils.Copy(lChave, 12, 2).HexToInt();
            var lPrm8 = CNPUtils.Copy(lChave, 14, 2).HexToInt();
            // Bytes 9 to 14 stay 0 for the 28-character key, so their bits never add codes for
            // that form.
            var lPrm9 = 0;
            var lPrm10 = 0;
            var lPrm11 = 0;
            var lPrm12 = 0;
            var lPrm13 = 0;
            var lPrm14 = 0;

            if (PChave.Length == 40) {
                lPrm9 = CNPUtils.Copy(lChave, 16, 2).HexToInt();
                lPrm10 = CNPUtils.Copy(lChave, 18, 2).HexToInt();
                lPrm11 = CNPUtils.Copy(lChave, 20, 2).HexToInt();
                lPrm12 = CNPUtils.Copy(lChave, 22, 2).HexToInt();
                lPrm13 = CNPUtils.Copy(lChave, 24, 2).HexToInt();
                lPrm14 = CNPUtils.Copy(lChave, 26, 2).HexToInt();
            }

            // Codes are added only when at least one byte is nonzero. A key whose bytes are all
            // zero yields an empty list, not null.
            if (((((((((((((lPrm1 > 0 | lPrm2 > 0) | lPrm3 > 0) | lPrm4 > 0) | lPrm5 > 0) | lPrm6 > 0) | lPrm7 > 0) | lPrm8 > 0) | lPrm9 > 0) | lPrm10 > 0) | lPrm11 > 0) | lPrm12 > 0) | lPrm13 > 0) | lPrm14 > 0) {
                // Each set bit adds one code, lowest bit first within a byte. Byte 2 is checked
                // before byte 1, then bytes 3 to 12 in order, and the list follows that order.
                // Example: byte 1 = "03" adds VEI and IWM, and byte 2 = "21" (33 = 32 + 1) adds
                // EIS and FAT, giving EIS, FAT, VEI, IWM.
                if ((lPrm2 & 1) == 1) {
                    lind.Add("EIS");
                }

                if ((lPrm2 & 2) == 2) {
                    lind.Add("EIM");
                }

                if ((lPrm2 & 4) == 4) {
                    lind.Add("CTB");
                }

                if ((lPrm2 & 8) == 8) {
                    lind.Add("CCC");
                }

                if ((lPrm2 & 16) == 16) {
                    lind.Add("PEC");
                }

                if ((lPrm2 & 32) == 32) {
                    lind.Add("FAT");
                }

                if ((lPrm2 & 64) == 64) {
                    lind.Add("FIN");
                }

                if ((lPrm2 & 128) == 128) {
                    lind.Add("OFI");
                }

                if ((lPrm1 & 1) == 1) {
                    lind.Add("VEI");
                }

                if ((lPrm1 & 2) == 2) {
                    lind.Add("IWM");
                }

                if ((lPrm1 & 4) == 4) {
                    lind.Add("FAB");
                }

                if ((lPrm1 & 8) == 8) {
                    lind.Add("IGG");
                }

                if ((lPrm1 & 16) == 16) {
                    lind.Add("ICE");
                }

                if ((lPrm1 & 32) == 32) {
                    lind.Add("GTK");
                }

                if ((lPrm1 & 64) == 64) {
                    lind.Add("AFX");
                }

                if ((lPrm1 & 128) == 128) {
                    lind.Add("CAC");
                }

                if ((lPrm3 & 1) == 1) {
                    lind.Add("LOC");
                }

                if ((lPrm3 & 2) == 2) {
                    lind.Add("CRP");
                }

                if ((lPrm3 & 4) == 4) {
                    lind.Add("CMM");
                }

                if ((lPrm3 & 8) == 8) {
                    lind.Add("DST");
                }

                if ((lPrm3 & 16) == 16) {
                    lind.Add("MCC");
                }

                if ((lPrm3 & 32) == 32) {
                    lind.Add("APM");
                }

                if ((lPrm3 & 64) == 64) {
                    lind.Add("PDM");
                }

                if ((lPrm3 & 128) == 128) {
                    lind.Add("IIS");
                }

                if ((lPrm4 & 1) == 1) {
                    lind.Add("IPF");
                }

                if ((lPrm4 & 2) == 2) {
                    lind.Add("CFX");
                }

                if ((lPrm4 & 4) == 4) {
                    lind.Add("TDA");
                }

                if ((lPrm4 & 8) == 8) {
                    lind.Add("RET");
                }

                if ((lPrm4 & 16) == 16) {
                    lind.Add("ECS");
                }

                if ((lPrm4 & 32) == 32) {
                    lind.Add("FIP");
                }

                if ((lPrm4 & 64) == 64) {
                    lind.Add("FIB");
                }

                if ((lPrm4 & 128) == 128) {
                    lind.Add("FI2");
                }

                if ((lPrm5 & 1) == 1) {
                    lind.Add("AWB");
                }

                if ((lPrm5 & 2) == 2) {
                    lind.Add("IDI");
                }

                if ((lPrm5 & 4) == 4) {
                    lind.Add("NFM");
                }

                if ((lPrm5 & 8) == 8) {
                    lind.Add("ECA");
                }

                if ((lPrm5 & 16) == 16) {
                    lind.Add("JDP");
                }

                if ((lPrm5 & 32) == 32) {
                    lind.Add("ECE");
                }

                if ((lPrm5 & 64) == 64) {
                    lind.Add("AGM");
                }

                if ((lPrm5 & 128) == 128) {
                    lind.Add("ICK");
                }

                if ((lPrm6 & 1) == 1) {
                    lind.Add("IGS");
                }

                if ((lPrm6 & 2) == 2) {
                    lind.Add("LDB");
                }

                if ((lPrm6 & 4) == 4) {
                    lind.Add("EAE");
                }

                if ((lPrm6 & 8) == 8) {
                    lind.Add("LDT");
                }

                if ((lPrm6 & 16) == 16) {
                    lind.Add("EEP");
                }

                if ((lPrm6 & 32) == 32) {
                    lind.Add("LDD");
                }

                if ((lPrm6 & 64) == 64) {
                    lind.Add("GMA");
                }

                if ((lPrm6 & 128) == 128) {
                    lind.Add("IVC");
                }

                if ((lPrm7 & 1) == 1) {
                    lind.Add("IVA");
                }

                if ((lPrm7 & 2) == 2) {
                    lind.Add("ICT");
                }

                if ((lPrm7 & 4) == 4) {
                    lind.Add("ISF");
                }

                if ((lPrm7 & 8) == 8) {
                    lind.Add("FIA");
                }

                if ((lPrm7 & 16) == 16) {
                    lind.Add("BVS");
                }

                if ((lPrm7 & 32) == 32) {
                    lind.Add("DRARORO");
                }

                if ((lPrm7 & 64) == 64) {
                    lind.Add("TOY");
                }

                if ((lPrm7 & 128) == 128) {
                    lind.Add("SIM");
                }

                if ((lPrm8 & 1) == 1) {
                    lind.Add("AUT");
                }

                if ((lPrm8 & 2) == 2) {
                    lind.Add("RSP");
                }

                if ((lPrm8 & 4) == 4) {
                    lind.Add("CTM");
                }

                if ((lPrm8 & 8) == 8) {
                    lind.Add("ICL");
                }

                if ((lPrm8 & 16) == 16) {
                    lind.Add("U4B");
                }

                if ((lPrm8 & 32) == 32) {
                    lind.Add("IEP");
                }

                if ((lPrm8 & 64) == 64) {
                    lind.Add("REN");
                }

                if ((lPrm8 & 128) == 128) {
                    lind.Add("E01");
                }

                // Bytes 9 onward can be nonzero only for the 40-character key, so the codes from
                // here on come only from that form.
                if ((lPrm9 & 1) == 1) {
                    lind.Add("E02");
                }

                if ((lPrm9 & 2) == 2) {
                    lind.Add("F01");
                }

                if ((lPrm9 & 4) == 4) {
                    lind.Add("F02");
                }

                if ((lPrm9 & 8) == 8) {
                    lind.Add("G01");
                }

                if ((lPrm9 & 16) == 16) {
                    lind.Add("G02");
                }

                if ((lPrm9 & 32) == 32) {
                    lind.Add("G03");
                }

                if ((lPrm9 & 64) == 64) {
                    lind.Add("G04");
                }

                if ((lPrm9 & 128) == 128) {
                    lind.Add("G05");
                }

                if ((lPrm10 & 1) == 1) {
                    lind.Add("O01");
                }

                if ((lPrm10 & 2) == 2) {
                    lind.Add("O02");
                }

                if ((lPrm10 & 4) == 4) {
                    lind.Add("P01");
                }

                if ((lPrm10 & 8) == 8) {
                    lind.Add("P02");
                }

                if ((lPrm10 & 16) == 16) {
                    lind.Add("P03");
                }

                if ((lPrm10 & 32) == 32) {
                    lind.Add("S01");
                }

                if ((lPrm10 & 64) == 64) {
                    lind.Add("V01");
                }

                if ((lPrm10 & 128) == 128) {
                    lind.Add("V02");
                }

                if ((lPrm11 & 1) == 1) {
                    lind.Add("V03");
                }

                if ((lPrm11 & 2) == 2) {
                    lind.Add("V04");
                }

                if ((lPrm11 & 4) == 4) {
                    lind.Add("CRE");
                }

                if ((lPrm11 & 8) == 8) {
                    lind.Add("ILP");
                }

                if ((lPrm11 & 16) == 16) {
                    lind.Add("IAL");
                }

                if ((lPrm11 & 32) == 32) {
                    lind.Add("IAF");
                }

                if ((lPrm11 & 64) == 64) {
                    lind.Add("ILE");
                }

                if ((lPrm11 & 128) == 128) {
                    lind.Add("ILO");
                }

                if ((lPrm12 & 1) == 1) {
                    lind.Add("IMF");
                }

                if ((lPrm12 & 2) == 2) {
                    lind.Add("IPT");
                }

                if ((lPrm12 & 4) == 4) {
                    lind.Add("ITF");
                }
            }
            
            // Never null: every path returns the list created at the start, possibly empty.
            return lind;

        }
        
        /// <summary>
        /// Faz Verificações e compara dados da Chave.
        /// </summary>
        /// <returns>
        /// Um <see cref="ChaveValidaModel"/>. Retorna se a chave é valida.
        /// </returns>
        public ChaveValidaModel ChaveValida(string PCnpj, string PChave, DateTime PData, int PNrFiliais) {
            // Every failure throws UnauthorizedAccessException with the same message, so the
            // caller cannot tell which check failed. On success the model holds the decoded
            // products and, when there are any, the days remaining until expiry.
            var ChaveValidaModel = new ChaveValidaModel();
            // Every day count encoded in the key is an offset from this base date.
            var lmin = new DateTime(2000, 01, 01);
            
            
            //verifica tamanho da chave, cnpj e nr de licenças
            if (PChave.Length != 28 && PChave.Length != 40) {
                throw new UnauthorizedAccessException("Chave inválida ou expirada.");
            }

            // PCnpj must be non-empty and at most 8 characters, which is why callers pass only the
            // CNPJ root. A null PCnpj throws NullReferenceException at Length instead. A branch
            // count of 0 is rejected, but a negative count passes this test.
            if (PData < lmin || PCnpj == "" || PCnpj.Length > 8 || PNrFiliais == 0) {
                throw new UnauthorizedAccessException("Chave inválida ou expirada.");
            }
            
            #region Calculo Chave

            // variaveis
            string lDigVer;
            // The check digit is the last character, read before upper-casing, so the comparison
            // below is case-sensitive.
            if (PChave.Length == 40) {
                lDigVer = PChave[39].ToString() ?? "";
            } else {
                lDigVer = PChave[27].ToString() ?? "";
            }

            // Upper-casing lets lowercase hex letters count in the even-digit test and decode the
            // same way as uppercase.
            PChave = PChave.ToUpper();

            var lDma = PChave[13] + PChave[24].ToString() + PChave[6].ToString();
            var lMdl = PChave[0] +
                       PChave[5].ToString() + PChave[11].ToString() + PChave[14].ToString() + PChave[18].ToString() +
                       PChave[23].ToString() + PChave[3].ToString() + PChave[7].ToString() + PChave[12].ToString() +
                       PChave[16].ToString() + PChave[21].ToString() + PChave[25].ToString() + PChave[9].ToString() +
                       PChave[19].ToString() + PChave[1].ToString() + PChave[26].ToString();

            if (PChave.Length == 40) {
                lMdl += (PChave[27] + PChave[28] + PChave[29] + PChave[30] + PChave[31] + PChave[32] + PChave[33] +
                         PChave[34] + PChave[35] + PChave[36] + PChave[37] + PChave[38]).ToString();
            }

            // lDma holds three hex characters for the CNPJ check, lEmi four for the start-date
            // offset, lFil two for the validity period and lNfs two for the branch count.
            var lEmi = PChave[22].ToString() + PChave[10].ToString() + PChave[15].ToString() + PChave[2].ToString();
            var lFil = PChave[17].ToString() + PChave[4].ToString();
            var lNfs = PChave[20].ToString() + PChave[8].ToString();

            int i;
            int lExo = 0;
            string lVal = "";

            // The check digit is derived from how many characters before it are even hex digits
            // (0, 2, 4, 6, 8, A, C, E).
            if (PChave.Length == 40) {
                // mede o digito verificador
                for (i = 0; i < 39; i++) {
                    if ("02468ACE".ToCharArray().Contains(PChave[i])) {
                        lExo += 1;
                    }
                }

                // The digit is '9' only when all 39 characters are even. Otherwise lExo + 96 gives
                // a lowercase letter, for example 5 even characters give 'e' (code 101). If that
                // does not match, the alternative lExo + 84 is tried, for example 5 gives 'Y'
                // (code 89).
                if (lExo > 38) {
                    lVal = "9";
                } else {
                    lVal = ((char) (lExo + 96)).ToString();
                    if (lVal != lDigVer) {
                        lVal = ((char) (lExo + 84)).ToString();
                    }
                }
            } else {
                // mede o digito verificador
                for (i = 0; i < 27; i++) {
                    if ("02468ACE".ToCharArray().Contains(PChave[i])) {
                        lExo += 1;
                    }
                }

                // The 28-character key accepts only the lowercase form, and '9' only when all 27
                // characters are even.
                if (lExo > 26) {
                    lVal = "9";
                } else {
                    lVal = ((char) (lExo + 96)).ToString();
                }
            }

            if (lVal != lDigVer) {
                throw new UnauthorizedAccessException("Chave inválida ou expirada.");
            }
            

            // Products are decoded before the date and CNPJ checks. When the list is empty those
            // checks are skipped, and the model returns an empty list with NumeroDias not assigned
            // here.
            ChaveValidaModel.Produtos = ProdutosChave(PChave);

            if (ChaveValidaModel.Produtos.Count > 0) {
                // calcula a data inicial da chave
                var lPrm2 = lMdl.Substring(2, 2).HexToInt();
                i = lEmi.HexToInt() - lPrm2;
                var lPrimeiraData = lmin.AddDays(i);

                // verifica cnpj
                i = 0;

                // This is a weighted digit sum of the CNPJ root, each digit multiplied by its
                // position + 1. For example, "123" gives 1×1 + 2×2 + 3×3 = 14. Characters that
                // don't parse use the fallback 0 passed to ToInt32OrDefault.
                for (var k = 0; k < PCnpj.Length; k++) {
                    i += PCnpj[k].ToString().ToInt32OrDefault(0) * (k + 1);
                }

                // The start date's day minus its month is added. For day 15 of month 3 the sum 14
                // becomes 26, so lDma must read as hex 26, that is "01A".
                i += lPrimeiraData.Day - lPrimeiraData.Month;

                if (lDma.HexToInt() != i) {
                    throw new UnauthorizedAccessException("Chave inválida ou expirada.");
                }

                // verifica nr de licencas
                i = lNfs.HexToInt() - lPrimeiraData.Day - lPrimeiraData.Month;

                if (PNrFiliais != i) {
                    throw new UnauthorizedAccessException("Chave inválida ou expirada.");
                }

                // verifica validade maxima da chave
                i = ~lFil.PadLeft(8, 'F').HexToInt();

                // Only the date parts are compared, so the key stays valid through the whole of
                // its last day.
                if (Convert.ToDateTime(PData.Date) > Convert.ToDateTime(lPrimeiraData.AddDays(i).Date)) {
                    throw new UnauthorizedAccessException("Chave inválida ou expirada.");
                }

                // Counts whole days from PData, including its time of day, to expiry at midnight.
                // Days truncates, so 10 days ahead at 10:00 gives 9.
                ChaveValidaModel.NumeroDias = lPrimeiraData.AddDays(i).Subtract(PData).Days;
            }  

            #endregion

            return ChaveValidaModel;
        }

        /// <summary>
        /// Verifica licenças validas.
        /// </summary>
        /// <param name="PCnpj">
        /// Cnpj da Empresa .
        /// </param>
        /// <param name="PChave">
        /// Chave DMS.
        /// </param>
        /// <returns> 
        /// Um <see cref="int"/> com as returno das operações de validação.
        /// 0 = Licenças Validas.
        /// </returns>
        public int LicencaValida(string PCnpj, string PChave) {
            #region Calculo Licenças Validas

            // Decodes a 9-character code for a CNPJ root of up to 8 characters. Every failed check
            // returns 0, the same value a valid code can produce.
            PChave = PChave.ToUpper();

            if (PChave.Length != 9 ||
                PCnpj == "" || PCnpj.Length > 8) {
                return 0;
            }

            // Position 8 holds a hex count of even hex digits among positions 0 to 7. Positions 5,
            // 0 and 3 hold the CNPJ weighted sum, and positions 4, 1, 7, 2 and 6 hold the encoded
            // result.
            var lQtd = PChave[8].ToString() ?? "";
            var lRegra = PChave[5] + PChave[0].ToString() + PChave[3].ToString();
            var lChave = PChave[4].ToString() + PChave[1].ToString() + PChave[7].ToString() + PChave[2].ToString() + PChave[6].ToString();
            
            int lExo = 0;
            for (int i = 0; i < 8; i++) {
                if ("02468ACE".ToCharArray().Contains(PChave[i])) {
                    lExo += 1;
                }
            }

            // For example, if 3 of the first 8 characters are even hex digits, position 8 must be
            // "3".
            if (lExo != Convert.ToInt32(lQtd.HexToInt())) {
                return 0;
            }

            lExo = 0;
            // This is the same weighted sum as in ChaveValida: "123" gives 14, so lRegra must read
            // as hex 14 ("00E").
            for (int i = 0; i < PCnpj.Length; i++) {
                lExo += PCnpj[i].ToString().ToInt32OrDefault(0) * (i + 1);
            }

            if (lRegra.HexToInt() != lExo) {
                return 0;
            }

            // Padding the five characters with F and complementing inverts only their 20 bits. For
            // example, "FFFF5" gives FFFFFFF5, whose complement is 10.
            return ~lChave.PadLeft(8, 'F').HexToInt();
            #endregion
        }
        
        /// <summary>
        /// Pesquisa na tabela de parâmetros da(s) empresa(s) se possui autoshop,
        /// caso positivo retorna True, caso contrario False.
        /// </summary>
        /// <returns>
        /// Um <see cref="string"/> com True ou False como resultado. 
        /// </returns>
        public string PossuiAutoshop(int empresa) {
            // Any exception from ProdutoLiberado, including query failures, becomes "False"
            // instead of propagating. Otherwise the result is the text "True" or "False".
            try {
                var autoshop = ChaveMelveLinModulo.ProdutoLiberado(empresa, "AUT");

                return autoshop.ToString();
            } catch {
                return false.ToString();
            }
        }
    }
}
