using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// A report table (columns of TModel) that fills itself: dataSet.Tabela.Insere(registro) adds
    /// the row(s) as GerenciadorDataSet.Insere does.
    /// </summary>
    public class TabelaDataSet<TModel> : TabelaRelatorio<TModel>
    {
        public TabelaDataSet(string tableName) : base(tableName)
        {
        }

        public void Insere(object valores)
        {
            GerenciadorDataSet.Insere(this, valores);
        }

        public void Insere(object[] valores)
        {
            GerenciadorDataSet.Insere(this, valores);
        }
    }
}
