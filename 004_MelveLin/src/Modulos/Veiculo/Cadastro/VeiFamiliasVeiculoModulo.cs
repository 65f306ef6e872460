/*
 * Reads and writes the vehicle family table VEI_FAMILIA for one company (EMPRESA). The DataSet
 * listing goes through FuncoesGerais, the short lists and single rows go through DbContext, and
 * the insert, update and delete run their SQL through Conexao.GetInstance(). Every write also
 * records an audit entry with GravaLogAlteracao. It passes an action letter (I, A or E), a key
 * text built as empresa-familia, and a before and an after image read with the shared
 * GetSelectString query. The read comes after an insert and before an update or delete.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;
using System.Globalization;

namespace MelveLin.Modulos.Veiculo.Cadastro
{
    public class VeiFamiliasVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Helper used for the DataSet listing and for every audit log call in this class.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The condition string passed to BuscaParametros carries both the filter and the ORDER BY,
        /// so empresa 3 gives the text " EMPRESA =3 order by FAMILIA".
        /// </summary>
        public DataSet GetFamilias(int empresa)
        {
            return _funcoesGerais.BuscaParametros(
                new[] { "EMPRESA", "FAMILIA", "MARCA", "DES_FAMILIA", "NOVO_USADO", "TIPO_FAMILIA", "FAMILIA_GRUPO", "TEMPO_ESTOQUE_DIF",
                    "QTD_DIAS_INI_PRETO", "QTD_DIAS_FIM_PRETO", "QTD_DIAS_INI_CINZA", "QTD_DIAS_FIM_CINZA","QTD_DIAS_INI_VERDE", "QTD_DIAS_FIM_VERDE",
                    "QTD_DIAS_INI_AZUL", "QTD_DIAS_FIM_AZUL", "QTD_DIAS_INI_VERMELHO", "QTD_DIAS_FIM_VERMELHO", "CLASSE_RENNOTIA", "ID_ICARROS",
                    "VAL_LUCRO", "PERC_LUCRO"},
                "VEI_FAMILIA", new[] { $" EMPRESA ={empresa} order by FAMILIA" });
        }
        /// <summary>
        /// Inserts one family with every value bound as a named parameter, then reads the row back
        /// and logs it. Most values go through ValorParametro, so callers may pass numbers, numeric
        /// text or the word null. Marca and descricaoFamilia are sent as plain text instead, so
        /// "null" there is stored as that text and "07" keeps its leading zero.
        /// </summary>
        public void PostFamilias(object empresa, object familia, object marca, object descricaoFamilia, object novoUsado,
            object tipoFamilia, object familiaGrupo, object tempoEstoqueDif, object quantDiasIniPreto, object quantDiasFimPreto, object quantDiasIniCinza, object quantDiasFimCinza,
            object quantDiasIniVerde, object quantDiasFimVerde, object quantDiasIniVermelho, object quantDiasFimVermelho, object quantDiasIniAzul, object quantDiasFimAzul, object classeRENNOTIA,
            object idIcarros, object valorLucro, object percLucro)
        {
            var sql = @"insert into VEI_FAMILIA 
                            (EMPRESA, FAMILIA, MARCA, DES_FAMILIA, NOVO_USADO,
                            TIPO_FAMILIA, FAMILIA_GRUPO, TEMPO_ESTOQUE_DIF, QTD_DIAS_INI_PRETO, QTD_DIAS_FIM_PRETO,
                            QTD_DIAS_INI_CINZA, QTD_DIAS_FIM_CINZA, QTD_DIAS_INI_VERDE, QTD_DIAS_FIM_VERDE, QTD_DIAS_INI_AZUL,
                            QTD_DIAS_FIM_AZUL, QTD_DIAS_INI_VERMELHO, QTD_DIAS_FIM_VERMELHO, CLASSE_RENNOTIA, ID_ICARROS,
                            VAL_LUCRO, PERC_LUCRO)
                     values(:empresa, :familia, :marca, :descricaoFamilia, :novoUsado,
                        :tipoFamilia, :familiaGrupo, :tempoEstoqueDif, :quantDiasIniPreto, :quantDiasFimPreto,
                        :quantDiasIniCinza, :quantDiasFimCinza, :quantDiasIniVerde, :quantDiasFimVerde, :quantDiasIniAzul,
                        :quantDiasFimAzul, :quantDiasIniVermelho, :quantDiasFimVermelho, :classeRENNOTIA, :idIcarros,
                        :valorLucro, :percLucro)";
            Conexao.GetInstance().Execute(sql, new
            {
                empresa = ValorParametro(empresa),
                familia = ValorParametro(familia),
                marca = marca?.ToString(),
                descricaoFamilia = descricaoFamilia?.ToString(),
                novoUsado = ValorParametro(novoUsado),
                tipoFamilia = ValorParametro(tipoFamilia),
                familiaGrupo = ValorParametro(familiaGrupo),
                tempoEstoqueDif = ValorParametro(tempoEstoqueDif),
                quantDiasIniPreto = ValorParametro(quantDiasIniPreto),
                quantDiasFimPreto = ValorParametro(quantDiasFimPreto),
                quantDiasIniCinza = ValorParametro(quantDiasIniCinza),
                quantDiasFimCinza = ValorParametro(quantDiasFimCinza),
                quantDiasIniVerde = ValorParametro(quantDiasIniVerde),
                quantDiasFimVerde = ValorParametro(quantDiasFimVerde),
                quantDiasIniAzul = ValorParametro(quantDiasIniAzul),
                quantDiasFimAzul = ValorParametro(quantDiasFimAzul),
                quantDiasIniVermelho = ValorParametro(quantDiasIniVermelho),
                quantDiasFimVermelho = ValorParametro(quantDiasFimVermelho),
                classeRENNOTIA = ValorParametro(classeRENNOTIA),
                idIcarros = ValorParametro(idIcarros),
                valorLucro = ValorParametro(valorLucro),
                percLucro = ValorParametro(percLucro)
            });

            // The row is read back after the insert so the log gets the stored values, including
            // columns this insert leaves unset such as CHECKLISTID.
            sql = $"{GetSelectString()} WHERE EMPRESA = :empresa and FAMILIA = :familia";
            var familiaCadastrado = DbContext.Obter<VeiFamiliasVeiculoModels>(sql, new { empresa = ValorParametro(empresa), familia = ValorParametro(familia) });
            // The key text is built from the raw arguments, so empresa 1 and familia "20" give
            // "1-20". The same read-back object fills both the before and the after image, and
            // Convert.ToInt32 needs empresa to be convertible to an integer.
            _funcoesGerais.GravaLogAlteracao(Convert.ToInt32(empresa), 1, "I", "VEI_FAMILIA", $"{empresa}-{familia}", familiaCadastrado, familiaCadastrado);
        }

        /// <summary>
        /// Normalises one loosely typed argument before it is bound. Values that are not strings
        /// pass through unchanged, and blank text or the word null (any case, spaces allowed)
        /// becomes null. Text that parses as an invariant-culture decimal becomes that decimal, and
        /// anything else stays as the original text. For example, " 12.5 " gives 12.5m and "1e3"
        /// gives 1000m, because NumberStyles.Float allows an exponent. "1,5" stays text, since
        /// Float accepts neither thousands separators nor a comma as the decimal point.
        /// </summary>
        private static object ValorParametro(object valor)
        {
            if (valor is not string texto)
                return valor;
            if (string.IsNullOrWhiteSpace(texto) || string.Equals(texto.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                return null;
            return decimal.TryParse(texto.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var numero) ? numero : texto;
        }

        /// <summary>
        /// Shared SELECT that aliases each column to a property name of VeiFamiliasVeiculoModels;
        /// callers append their own WHERE clause. Its last four columns are written by neither the
        /// insert nor the update.
        /// </summary>
        private static string GetSelectString() => @"select EMPRESA Empresa, 
                            FAMILIA Familia, 
                            MARCA Marca, 
                            DES_FAMILIA DescricaoFamilia,
                            NOVO_USADO NovoUsado,
                            TIPO_FAMILIA TipoFamilia,
                            FAMILIA_GRUPO FamiliaGrupo,
                            TEMPO_ESTOQUE_DIF TempoEstoqueDif,
                            QTD_DIAS_INI_PRETO QuantidadeDiasIniPreto, 
                            QTD_DIAS_FIM_PRETO QuantidadeDiasFimPreto, 
                            QTD_DIAS_INI_CINZA QuantidadeDiasIniCinza, 
                            QTD_DIAS_FIM_CINZA QuantidadeDiasFimCinza, 
                            QTD_DIAS_INI_VERDE QuantidadeDiasIniVerde, 
                            QTD_DIAS_FIM_VERDE QuantidadeDiasFimVerde, 
                            QTD_DIAS_INI_AZUL QuantidadeDiasIniAzul,
                            QTD_DIAS_FIM_AZUL QuantidadeDiasFimAzul,
                            QTD_DIAS_INI_VERMELHO QuantidadeDiasIniVermelho,
                            QTD_DIAS_FIM_VERMELHO QuantidadeDiasFimVermelho,
                            CLASSE_RENNOTIA ClasseRennotia,
                            ID_ICARROS IdICarros,
                            VAL_LUCRO ValorLucro,
                            PERC_LUCRO PercentualLucro,
                            COD_FAMILIA_DRABETIX CodFamiliaDrabetix,
                            SERIE_CODE_SELROZO SerieCodeSelrozo,
                            LINE_CODE_SELROZO LinaCodeSelrozo,
                            CHECKLISTID CheckListId
                     from VEI_FAMILIA";
        /// <summary>
        /// Updates the family whose current code is familiaAlterado, and FAMILIA itself may change.
        /// The before image is read first, the named parameters come from familias, and
        /// familiaAlterado is written into the SQL text. For example, renaming family 10 to 12
        /// reads the FAMILIA = 10 row, sets FAMILIA = 12 where FAMILIA = 10, and logs under key
        /// "1-12".
        /// </summary>
        public void PutFamilias(VeiFamiliasVeiculoModels familias, int familiaAlterado)
        {
            var sql = $"{GetSelectString()} WHERE EMPRESA = {familias.empresa} and FAMILIA = {familiaAlterado}";
            var familiaCadastrado = Conexao.GetInstance().Obter<VeiFamiliasVeiculoModels>(sql);
            // The SET includes FAMILIA = :familia, so the WHERE must use the old code; matching on
            // :familia would look for the new code instead of the row being changed.
            sql = $@"update VEI_FAMILIA set 
                            MARCA = :marca, 
                            FAMILIA = :familia,
                            DES_FAMILIA = :descricaoFamilia, 
                            NOVO_USADO = :novoUsado, 
                            TIPO_FAMILIA = :tipoFamilia, 
                            FAMILIA_GRUPO = :familiaGrupo, 
                            TEMPO_ESTOQUE_DIF = :tempoEstoqueDif, 
                            QTD_DIAS_INI_PRETO = :quantidadeDiasIniPreto, 
                            QTD_DIAS_FIM_PRETO = :quantidadeDiasFimPreto, 
                            QTD_DIAS_INI_CINZA = :quantidadeDiasIniCinza, 
                            QTD_DIAS_FIM_CINZA = :quantidadeDiasFimCinza, 
                            QTD_DIAS_INI_VERDE = :quantidadeDiasIniVerde,
                            QTD_DIAS_FIM_VERDE = :quantidadeDiasFimVerde, 
                            QTD_DIAS_INI_AZUL = :quantidadeDiasIniAzul, 
                            QTD_DIAS_FIM_AZUL = :quantidadeDiasFimAzul, 
                            QTD_DIAS_INI_VERMELHO = :quantidadeDiasIniVermelho, 
                            QTD_DIAS_FIM_VERMELHO = :quantidadeDiasFimVermelho, 
                            CLASSE_RENNOTIA = :classeRENNOTIA, 
                            ID_ICARROS = :IDICarros, 
                            VAL_LUCRO = :valorLucro, 
                            PERC_LUCRO = :percentualLucro where EMPRESA = :empresa and FAMILIA = {familiaAlterado}";
            Conexao.GetInstance().Execute(sql, familias);
            // The log key uses the new code from familias, while the before image was read with
            // the old one.
            _funcoesGerais.GravaLogAlteracao(familias.empresa, 1, "A", "VEI_FAMILIA", $"{familias.empresa}-{familias.familia}", familiaCadastrado, familias);
        }

        /// <summary>
        /// The row is read before it is deleted, because afterwards it is gone; it fills both log
        /// images. Both statements share one parameter object, so "5" and 5 select the same row.
        /// </summary>
        public void Delete(object empresa, object familia)
        {
            var parametros = new { empresa = ValorParametro(empresa), familia = ValorParametro(familia) };
            var sql = $"{GetSelectString()} WHERE EMPRESA = :empresa and FAMILIA = :familia";
            var familiaCadastrado = DbContext.Obter<VeiFamiliasVeiculoModels>(sql, parametros);
            sql = "delete from VEI_FAMILIA where EMPRESA = :empresa and FAMILIA = :familia";
            Conexao.GetInstance().Execute(sql, parametros);
            _funcoesGerais.GravaLogAlteracao(Convert.ToInt32(empresa), 1, "E", "VEI_FAMILIA", $"{empresa}-{familia}", familiaCadastrado, familiaCadastrado);
        }

        /// <summary>
        /// There is no ORDER BY, so the rows come back in whatever order the database returns them.
        /// </summary>
        public List<VeiFamiliaSimplesModel> ObterLista(int empresa)
        {
            var sql = @"Select   EMPRESA Empresa,
                                            FAMILIA Familia,
                                            DES_FAMILIA Descricao,
                                            MARCA Marca
                                   From VEI_FAMILIA
                                   Where EMPRESA = :Empresa";

            return DbContext.ObterLista<VeiFamiliaSimplesModel>(sql, new { Empresa = empresa });
        }

        /// <summary>
        /// Reads the same short projection as ObterLista, for a single company and family pair.
        /// </summary>
        public VeiFamiliaSimplesModel Obter(int empresa, int familia)
        {
            var sql = @"Select   EMPRESA Empresa,
                                            FAMILIA Familia,
                                            DES_FAMILIA Descricao,
                                            MARCA Marca
                                   From VEI_FAMILIA
                                   Where EMPRESA = :Empresa
                                    and FAMILIA = :Familia";

            return DbContext.Obter<VeiFamiliaSimplesModel>(sql, new { Empresa = empresa, Familia = familia });
        }
    }
}
