<!DOCTYPE html>
<!-- Stand-in for the site's login page: write a signal such as o`name` into the title. -->
<html><head><title>Login</title></head><body>Login</body></html>
