namespace JTwrYFFFHlIX0FTHMY
{
}
