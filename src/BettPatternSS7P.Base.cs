namespace Evolution
{
}
