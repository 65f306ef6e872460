/*
 * Queries and maintains OFI_CATEGORIA_OS, whose rows are keyed by EMPRESA, REVENDA and
 * CATEGORIA_OS, and builds selection-list descriptors over that table. Most reads reuse
 * GetSelectString, which aliases each column to a model property name, and add a WHERE clause with
 * the integer keys written into the text. Inserts and updates bind the model's properties by name
 * instead. Most calls go through Conexao.GetInstance(), and only ObterTransacaoPorCategoriaOS uses
 * DbContext with bind parameters. ListaMyLorneren returns a fixed in-memory list and does not
 * touch the database.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCategoriaOSModulo : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// Returns every category of one EMPRESA and REVENDA pair, sorted ascending by
        /// CATEGORIA_OS.
        /// </summary>
        public List<OfiMntCategoriasOSModel> GetOfiMntCategoriasOS(int empresa, int revenda)
        {
            var query = GetSelectString() + $" where EMPRESA = {empresa} and REVENDA = {revenda} order by CATEGORIA_OS";
            return Conexao.GetInstance().ObterLista<OfiMntCategoriasOSModel>(query);
        }

        /// <summary>
        /// This method only supplies the base query, scoped to the company and dealer from
        /// DadosAdicionais. Paging, filtering and ordering by CATEGORIA_OS are left to
        /// SQLPaginationExecute.
        /// </summary>
        public SQLPaginacaoResultado<OfiMntCategoriasOSModel> ObterCategoriasOSPaginado(SQLPaginacaoRequest<OfiCategoriaOsFiltro,
            OfiCategoriaOsDadosAdicionais> request)
        {
            // DadosAdicionais holds the scope values, so it is checked first. Without this check
            // the interpolation below would fail with a less clear null error.
            if (request.DadosAdicionais == null)
            {
                throw new System.Exception("Dados adicionais não podem ser nulo.");
            }
            var query = GetSelectString() + $" where EMPRESA = {request.DadosAdicionais.Empresa} and REVENDA = {request.DadosAdicionais.Revenda}";
            return new CNPComponentes.SQLPaginacao().SQLPaginationExecute<OfiCategoriaOsFiltro, OfiCategoriaOsDadosAdicionais, OfiMntCategoriasOSModel>(request, query, true, "CATEGORIA_OS");
        }

        /// <summary>
        /// This overload takes the full three-part key and returns a single model instead of a
        /// list.
        /// </summary>
        public OfiMntCategoriasOSModel GetOfiMntCategoriasOS(int empresa, int revenda, int categoria)
        {
            var query = GetSelectString() + $" where EMPRESA = {empresa} and REVENDA = {revenda} and CATEGORIA_OS = {categoria} order by CATEGORIA_OS";
            return Conexao.GetInstance().Obter<OfiMntCategoriasOSModel>(query);
        }

        /// <summary>
        /// The aliases give the model property names, so results map onto OfiMntCategoriasOSModel.
        /// A column added here needs a property with that alias.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select  
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        CATEGORIA_OS as categoriaOs,
                        DES_CATEGORIA as desCategoria,
                        VLR_AUTORIZACAO as vlrAutorizacao,          
                        CONTRATO_REC_DES as contratoRecDes,
                        CODIGO_H3S as codigoH3S,               
                        INATIVO_CONSULTAS as inativoConsultas,    
                        MARCAS_VALIDAS as marcasValidas,
                        TRANSACAO_CATEGORIA_OS_INT as transacaoCategoriaOsInt,
                        UTILIZACAO_CATEGORIA as utilizacaoCategoria,
                        TIPO_INDUSTRIALIZACAO as tipoIndustrializacao,
                        CODIGO_MYHONDA as codigoMyhonda,
                        REVENDA_INTEGRACAO as revendaIntegracao,
                        CONTA_TRANSITORIA_FILIAL as contaTransitoriaFilial,
                        SERVICO_FEITO_FORA_REVENDA as servicoFeitoForaRevenda,
                        BLOQ_VENDA_VEIC_OS_INT as bloqVendaVeicOsInt,
                        CONTA_TRANSITORIA_FILIAL_PECA as contaTransitoriaFilialPeca
                    from OFI_CATEGORIA_OS";
        }

        /// <summary>
        /// The bind names match the model's property names, and the whole model is passed as the
        /// parameter object, so every column comes from the model.
        /// </summary>
        public void PostOfiMntCategoriasOS(OfiMntCategoriasOSModel model)
        {
            var query = $@"insert into OFI_CATEGORIA_OS    
                                     (EMPRESA,
                                      REVENDA ,
                                      CATEGORIA_OS ,
                                      DES_CATEGORIA ,
                                      VLR_AUTORIZACAO ,          
                                      CONTRATO_REC_DES ,
                                      CODIGO_H3S ,               
                                      INATIVO_CONSULTAS ,    
                                      MARCAS_VALIDAS ,
                                      TRANSACAO_CATEGORIA_OS_INT ,
                                      UTILIZACAO_CATEGORIA ,
                                      TIPO_INDUSTRIALIZACAO ,
                                      CODIGO_MYHONDA ,
                                      REVENDA_INTEGRACAO ,
                                      CONTA_TRANSITORIA_FILIAL ,
                                      SERVICO_FEITO_FORA_REVENDA ,
                                      BLOQ_VENDA_VEIC_OS_INT ,
                                      CONTA_TRANSITORIA_FILIAL_PECA) 
                            values
                                (:empresa, 
                                :revenda, 
                                :categoriaOs,
                                :desCategoria ,
                                :vlrAutorizacao, 
                                :contratoRecDes, 
                                :codigoH3S, 
                                :inativoConsultas,
                                :marcasValidas,
                                :transacaoCategoriaOsInt,
                                :utilizacaoCategoria,
                                :tipoIndustrializacao,
                                :codigoMyhonda,
                                :revendaIntegracao,
                                :contaTransitoriaFilial,
                                :servicoFeitoForaRevenda,
                                :bloqVendaVeicOsInt,
                                :contaTransitoriaFilialPeca)";

            Conexao.GetInstance().Execute(query, model);
        }

        /// <summary>
        /// The SET binds come from model. The WHERE uses model.empresa, model.revenda and the
        /// separate categoriaOs, so categoriaOs picks the existing row. For example, categoriaOs 5
        /// with model.categoriaOs 7 renumbers category 5 to 7. EMPRESA and REVENDA are set from the
        /// same model values they are matched on, so they stay the same.
        /// </summary>
        public void PutOfiMntCategoriaOS(OfiMntCategoriasOSModel model, int categoriaOs)
        {
            var query = $@"update OFI_CATEGORIA_OS set
                                    EMPRESA = :empresa,
                                    REVENDA = :revenda,
                                    CATEGORIA_OS = :categoriaOs,
                                    DES_CATEGORIA = :desCategoria,
                                    VLR_AUTORIZACAO = :vlrAutorizacao,          
                                    CONTRATO_REC_DES = :contratoRecDes,
                                    CODIGO_H3S = :codigoH3S,               
                                    INATIVO_CONSULTAS = :inativoConsultas,    
                                    MARCAS_VALIDAS = :marcasValidas,
                                    TRANSACAO_CATEGORIA_OS_INT = :transacaoCategoriaOsInt,
                                    UTILIZACAO_CATEGORIA = :utilizacaoCategoria,
                                    TIPO_INDUSTRIALIZACAO = :tipoIndustrializacao,
                                    CODIGO_MYHONDA = :codigoMyhonda,
                                    REVENDA_INTEGRACAO = :revendaIntegracao,
                                    CONTA_TRANSITORIA_FILIAL = :contaTransitoriaFilial,
                                    SERVICO_FEITO_FORA_REVENDA = :servicoFeitoForaRevenda,
                                    BLOQ_VENDA_VEIC_OS_INT = :bloqVendaVeicOsInt,
                                    CONTA_TRANSITORIA_FILIAL_PECA = :contaTransitoriaFilialPeca
                                where
                                    EMPRESA = {model.empresa} and
                                    REVENDA = {model.revenda} and
                                    CATEGORIA_OS = {categoriaOs}";

            Conexao.GetInstance().Execute(query, model);
        }


        /// <summary>
        /// Deletes by the full key through ManipulasiData rather than Execute, with no parameter
        /// object because the values are already in the text.
        /// </summary>
        public void DeleteOfiMntCategoriaOS(int empresa, int revenda, int categoriaOS)
        {
            var query = $@"delete from OFI_CATEGORIA_OS 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    CATEGORIA_OS = {categoriaOS}";
            Conexao.GetInstance().ManipulasiData(query);
        }

        /// <summary>
        /// Returns true when the full-key select finds a row and false when Obter returns null.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int categoriaOS)
        {
            var query = $"{GetSelectString()} WHERE EMPRESA={empresa} and REVENDA={revenda} and CATEGORIA_OS={categoriaOS}";
            return Conexao.GetInstance().Obter<OfiMntCategoriasOSModel>(query) != null;
        }

        /// <summary>
        /// Builds a multiple-choice descriptor for the company and dealer in filtro. The key is
        /// taken from column index 0, with "." between fields and "," between records. The query is
        /// only stored in fCommandText and is not executed here.
        /// </summary>
        public SelRegistro SelRegistroOfiCategoriaOS(OfiSolicitacaoSelRegistro filtro)
        {
            var resultado = new SelRegistro();
            resultado.fChaveTipoString = false;

            resultado.fCampoChave = "Código";
            resultado.fSeparadorCampo = ".";
            resultado.fSeparadorRegistro = ",";
            resultado.Colunas = new string[] { "Código", "Descrição" };
            // Both inactive conditions drop rows whose INATIVO_CONSULTAS is 'S' and keep NULL
            // ones, so together they filter the same rows either would alone.
            resultado.fCommandText = $@"SELECT CATEGORIA_OS as CategoriaOS, 
                                        DES_CATEGORIA as DesCategoria
                                    FROM OFI_CATEGORIA_OS
                                    WHERE EMPRESA = {filtro.Empresa} AND
                                    REVENDA = {filtro.Revenda} AND
                                    (INATIVO_CONSULTAS <> 'S' OR INATIVO_CONSULTAS IS NULL) AND
                                    (coalesce(OFI_CATEGORIA_OS.INATIVO_CONSULTAS, 'N') <> 'S')
                                    ORDER BY CATEGORIA_OS";
            resultado.fIndice = 0;
            resultado.fMultiplaEscolha = true;
            // Copies the caller's current selection into the descriptor.
            resultado.fSelecionados = filtro.Selecionados;

            return resultado;
        }

        /// <summary>
        /// When verificaInativo is true, the same active-only filter as the other overload is
        /// added; when it is false, inactive categories are listed too. multiplaEscolha decides
        /// whether more than one row may be chosen, and unlike the other overload this one also
        /// sets fCampoDescricao.
        /// </summary>
        public SelRegistro SelRegistroOfiCategoriaOS(SelRegistroOfiCategoriaOS pFiltro, bool verificaInativo = true,
             bool multiplaEscolha = true)
        {
            var resultado = new SelRegistro();
            resultado.fChaveTipoString = false;
            resultado.fCampoChave = "Código";
            resultado.fCampoDescricao = "Descrição";
            resultado.fSeparadorCampo = ".";
            resultado.fSeparadorRegistro = ",";
            resultado.Colunas = new string[] { "Código", "Descrição" };
            resultado.fCommandText = $@" select CATEGORIA_OS as CategoriaOS,
                                                  DES_CATEGORIA as DesCategoria
                                             from OFI_CATEGORIA_OS
                                            where EMPRESA = {pFiltro.Empresa}
                                              and REVENDA = {pFiltro.Revenda}
                                                            {(verificaInativo ?
                                                              " and (INATIVO_CONSULTAS <> 'S' OR INATIVO_CONSULTAS IS NULL) and (coalesce(OFI_CATEGORIA_OS.INATIVO_CONSULTAS, 'N') <> 'S') " : "")}
                                         order by CATEGORIA_OS ";

            resultado.fIndice = 0;
            resultado.fMultiplaEscolha = multiplaEscolha;
            resultado.fSelecionados = pFiltro.Selecionados;

            // execute() is called on the descriptor before it is returned, which the first
            // overload does not do.
            resultado.execute();

            return resultado;
        }

        /// <summary>
        /// categoriaOsUnica is a comma-separated list of category codes. If it is null or blank, no
        /// IN clause is added and every active category of the company and dealer is returned.
        /// </summary>
        public List<OfiCategoriaOSTipoServicoModel> GetRegistroOfiCategoriaOSUnica(int empresa, int revenda,
            string categoriaOsUnica)
        {
            var query = $@"SELECT CATEGORIA_OS as CategoriaOS, 
                                        DES_CATEGORIA as DesCategoria
                                    FROM OFI_CATEGORIA_OS
                                    WHERE EMPRESA = {empresa} AND
                                    REVENDA = {revenda} AND
                                    ((INATIVO_CONSULTAS <> 'S') OR (INATIVO_CONSULTAS IS NULL))";
            if (!string.IsNullOrWhiteSpace(categoriaOsUnica))
            {
                // Entries are trimmed and only those that int.TryParse accepts are kept, so only
                // integer text goes into the IN list. For example, " 1, 2,x,3" splits into " 1", "
                // 2", "x" and "3", which trim to 1, 2 and 3 after "x" is dropped, giving " AND
                // CATEGORIA_OS in (1,2,3)".
                var categorias = categoriaOsUnica.Split(',')
                    .Select(c => c.Trim())
                    .Where(c => int.TryParse(c, out _));
                query += " AND CATEGORIA_OS in (" + string.Join(",", categorias) + ")";
            }

            return Conexao.GetInstance().ObterLista<OfiCategoriaOSTipoServicoModel>(query);
        }

        /// <summary>
        /// Builds a new fixed list on each call. The first entry has a null Value and Desc, so it
        /// serves as an empty choice, and each later Desc starts with its own Value number.
        /// </summary>
        public List<SelecionarMyLorneren> ListaMyLorneren()
        {
            var Lista = new List<SelecionarMyLorneren>
            {
                new SelecionarMyLorneren() { Value = null, Desc = null },
                new SelecionarMyLorneren() { Value = 1, Desc = "1. Revisão Periódica(2W - 4W)" },
                new SelecionarMyLorneren() { Value = 2, Desc = "2. Revisão Gratuita (2W-4W)" },
                new SelecionarMyLorneren() { Value = 3, Desc = "3. Garantia (2W-4W)" },
                new SelecionarMyLorneren() { Value = 4, Desc = "4. Mecânica (2W-4W)" },
                new SelecionarMyLorneren() { Value = 5, Desc = "5. Acessórios (2W-4W)" },
                new SelecionarMyLorneren() { Value = 6, Desc = "6. OS Interna (2W-4W)" },
                new SelecionarMyLorneren() { Value = 7, Desc = "7. Seguradora (2W)" },
                new SelecionarMyLorneren() { Value = 8, Desc = "8. Recall (2W-4W)" },
                new SelecionarMyLorneren() { Value = 9, Desc = "9. PDI / Entrega (2W-4W)" },
                new SelecionarMyLorneren() { Value = 10, Desc = "10. Serviço Expresso Revisão Gratuita (2W-4W)" },
                new SelecionarMyLorneren() { Value = 11, Desc = "11. Serviço Expresso Revisão Periódica (2W-4W)" },
                new SelecionarMyLorneren() { Value = 12, Desc = "12. Serviço Expresso Mecânica (2W-4W)" },
                new SelecionarMyLorneren() { Value = 13, Desc = "13. Serviço Expresso Garantia (2W-4W)" },
                new SelecionarMyLorneren() { Value = 14, Desc = "14. Serviço Expresso Recall (2W-4W)" },
                new SelecionarMyLorneren() { Value = 15, Desc = "15. Serviço Expresso Acessório (2W-4W)" },
                new SelecionarMyLorneren() { Value = 16, Desc = "16. Express Service Funilaria/Pintura (4W)" },
                new SelecionarMyLorneren() { Value = 17, Desc = "17. Express Service 18. Funilaria / Pintura (4W)'" },
                new SelecionarMyLorneren() { Value = 19, Desc = "19. Funilaria/Pintura Particular (4W)" },
                new SelecionarMyLorneren() { Value = 20, Desc = "20. Funilaria/Pintura Seguradora (4W)" },
                new SelecionarMyLorneren() { Value = 21, Desc = "21. Funilaria/Pintura Franquia (4W)" },
                new SelecionarMyLorneren() { Value = 22, Desc = "22. PDI (4W)" },
                new SelecionarMyLorneren() { Value = 23, Desc = "23. Franquia (2W)" },
            };




            return Lista;
        }

        /// <summary>
        /// Reads the single TRANSACAO_CATEGORIA_OS_INT value for the full key through DbContext.
        /// The anonymous member names match the :empresa, :revenda and :categoria binds.
        /// </summary>
        public string ObterTransacaoPorCategoriaOS(int empresa, int revenda, int categoria)
        {
            var query = @"Select TRANSACAO_CATEGORIA_OS_INT
                          from OFI_CATEGORIA_OS 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CATEGORIA_OS = :categoria";

            return DbContext.ExecuteScalar<string>(query, new { 
                empresa = empresa,
                revenda = revenda,
                categoria = categoria
            });
        }
    }
}
