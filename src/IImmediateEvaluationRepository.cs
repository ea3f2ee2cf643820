namespace WebApi.DataAccess.Data.Repository
{
    /// <summary>
    /// Has no members yet, as its implementation has none.
    /// </summary>
    public interface IImmediateEvaluationRepository
    {
    }
}
