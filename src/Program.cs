namespace TelvaTra
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (KLE game = new KLE())
            {
                game.Run();
            }
        }
    }
}
