using Microsoft.Extensions.Configuration;

namespace WebApiTowaryImages
{
    internal class Program
    {
        static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            // Add services to the container.

            builder.Services.AddControllers();
            // Learn more about configuring Swagger/OpenAPI at https://aka.ms/aspnetcore/swashbuckle
            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen();

            var app = builder.Build();

            // Configure the HTTP request pipeline.
            app.UseSwagger();
            // Swagger is served in every environment, not only Development.
            app.UseSwaggerUI();

            app.UseHttpsRedirection();

            app.UseAuthorization();


            // Attribute routes on controllers take effect only once mapped here.
            app.MapControllers();

            app.Run();
        }
    }
}
